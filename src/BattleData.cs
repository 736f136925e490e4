/*
 * Holds plain battle data: what a stage drops, and the stats of each hero taken into it.
 * BattleDropItemVO has two ways to fill its three experience counts. AssginExp overwrites them
 * with a random spread of a total. SetExpFromPool adds to them by drawing entries from a shared
 * pool. ToString reports only the experience and chest counts.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/**
 * 副本掉落数据
 **/
public class BattleDropItemVO {
	public int exp1Num = 0;
	public int exp2Num = 0;
	public int exp3Num = 0;
	public int chest1Num = 0;
	public int chest2Num = 0;
	public int chest3Num = 0;

	public bool isBigCrown = false;
	public int crownPrice = 0;
	public int dropCoinNum = 0;
	public int perCoinPrice = 0;
	public int dropCoinPriceTotal = 0;

	public BattleDropItemVO()
	{}

	/// 分配经验
	public void AssginExp (int totalNum) {
        // Each kind first gets a fifth of the total, rounded up; e.g. totalNum 10 gives 2 each,
        // and the remaining 4 are handed out one at a time below.
        int each = Mathf.CeilToInt(totalNum * 0.2f);
        exp1Num = each;
        exp2Num = each;
        exp3Num = each;
        int remain = totalNum - each * 3;
        while (remain > 0) {
        	// Range(0, 3) yields 0, 1 or 2, which map to exp3Num, exp2Num and exp1Num
        	// respectively.
        	int whichType = UnityEngine.Random.Range(0, 3);
        	switch (whichType) {
        		case 2:
        			exp1Num++;
        			break;
        		case 1:
        			exp2Num++;
        			break;
        		case 0:
        			exp3Num++;
        			break; 	
        	}

        	remain--;
        }
	}

	public void SetExpFromPool (List<int> pool, int num) {
	    if (pool.Count > 0) {
	      if (num > pool.Count)
	        num = pool.Count;
	      while (num > 0) {
	      	// Takes each entry from the front and removes it, so the caller's list shrinks; a
	      	// value other than 1, 2 or 3 is used up without adding anything.
	      	int type = pool[0];
	        pool.RemoveAt(0);
	        switch (type) {
	          case 1 : exp1Num++; break;
	          case 2 : exp2Num++; break;
	          case 3 : exp3Num++; break;
	        }
	        num--;
	      }
	    } else
	      Debug.Log("EXP Pool is empty!");
	}

	/// <summary>
	/// ToString,返回物品信息的字符串
	/// </summary>
	/// <returns>
	/// The <see cref="System.String"/> that represents the current <see cref="BattleDropItemVO"/>. 返回掉落物品的字符串表示
	/// </returns>
	public override string ToString() {
		string str = string.Empty;
		str += "Exp: [" + exp1Num + "][" + exp2Num + "][" + exp3Num + "] ";
        str += "Chest: [" + chest1Num + "][" + chest2Num + "][" + chest3Num + "] ";
		return str;
	}
}

public class BattleHeroDataVO {
	public int index;
    public int heroId;
    public int weaponId;
    public int remainningHP;
    public int totalHP;
    public int level;
    public int skillLevel;
    public string name = string.Empty;
    public float skillAttackRate = 1.0f; //Skill Attack
    public int attackValue; //物理强度
    public bool isGaint;
    public bool isDead = false;
}
