/*
 * Fires a fan of stings from a bee. After the attack animation starts, a coroutine launches one
 * sting at a time, each aimed further along an arc, and bosses repeat the round. When the last
 * round is over, the action ends either after a short pause or when the flying module brings the
 * bee back.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class MonsterAM_Bee : MonsterAttackModule
{
    // 发射间隔
    public float actInterval;
    // 发射数量
    public int shootNum;
    // 发射起始角度
    float shootStartAngle;
    // 发射结束角度
    float shootEndAngle;
    // 发射力度
    float shootPower = 1f;
	// 发射次数统计
	int shootP;
    // 攻击力
    int stingAp;
    // 进行次数
    int actNum;
    // 总次数
    int actNumTotal;

    #region override

    // 开始进行动作
    public override void StartAction()
    {
        base.StartAction();
        StartAttack();
    }

    public override void StopAction()
    {
        base.StopAction();
    }

    // 初始数据
    protected override void InitModule()
    {
        attackRange = 3f;
        attackRate = 1f;
        attackPoint = Mathf.CeilToInt(model.attackValue * attackRate);

        actInterval = 0.2f;
        shootNum = 3;
        shootStartAngle = 30f;
        shootEndAngle = 75f;
        shootPower = 0.15f;

        // Bosses fire two rounds at half sting damage, rounded up twice, e.g. attack 9 gives 9 and
        // then 5.
        stingAp = Mathf.CeilToInt(model.attackValue * attackRate);

        actNum = 0;
        actNumTotal = 1;
        if (model.isBoss)
        {
            actNumTotal = 2;
            stingAp = Mathf.CeilToInt(0.5f * stingAp);
        }
    }

    #endregion

    // 创建单个毒针
    BeeSting CreateStingObject(int dir)
    {
        GameObject beeStingObj = BattleResourceManager.Instance.CreateUnitSkillEffect("BeeSting");
        beeStingObj.name = "BeeSting";
        // Spawns slightly ahead in the facing direction and matches the body's horizontal scale.
        beeStingObj.transform.position = model.transform.position + new Vector3(dir * 0.1f, 0.1f, 0f);

        float size = model.bodyObject.transform.localScale.x;
        beeStingObj.transform.localScale = new Vector3(size, size, 1f);

        BeeSting script = beeStingObj.GetComponent<BeeSting>();
        return script;
    }

    // 开始攻击
    void StartAttack()
    {
		Debug.Log ("-------------Bee Attack---------------");
		model.PlayAnimation ("Attack");
		Invoke ("StartShooting", 0.5f);
    }

	void StartShooting()
	{
		shootP = 0;
		StartCoroutine ("OnShooting");
    }

	// 攻击协同
	IEnumerator OnShooting()
	{
		// With 30 to 75 degrees and three stings the step is 15, giving 30, 45 and 60; the end
		// angle itself is never reached.
		float angInc = (shootEndAngle - shootStartAngle) / shootNum;
		while (shootP < shootNum)
		{
            PlaySFX("Monster/Bee ATK");

            float angle;
            int dir;
            // Facing right, the angles become 330, 315 and 300; facing left, 210, 225 and 240, so
            // the fan mirrors.
            if (model.direction == Role.Direction.Right)
            {

				angle = 360 - (shootStartAngle + angInc * shootP);
				dir = 1;
			}
            else
            {
				angle = 180 + (shootStartAngle + angInc * shootP);
				dir = -1;
			}

			BeeSting sting = CreateStingObject (dir);
			sting.onHitTarget = OnHitTarget;
			sting.StartMove (shootPower, angle);

			shootP++;
			yield return new WaitForSeconds (actInterval);
		}

		StopCoroutine ("OnShooting");

		model.PlayAnimation ("Idle");
		OnActionEnd();
	}

    void OnActionEnd()
    {
        StopCoroutine("OnShooting");

        // Counts finished rounds; the count resets after the last round so the next action starts
        // fresh.
        actNum++;
        if (actNum < actNumTotal)
        {
            StartAttack();
        }
        else
        {
            actNum = 0;

            if (model.flyingModule == null)
            {
                Invoke("AttackEnd", 1f);
            }
            else
            {
                // With a flying module, AttackEnd waits until the return flight calls it back.
                model.flyingModule.StartAirReturn(AttackEnd);
            }
        }
    }

    // 攻击结束
    void AttackEnd()
    {
        if (onActionEnd != null) {
            onActionEnd.Invoke();
        }
    }

	void OnHitTarget(GameObject target, Vector3 pos)
	{
		// Heroes take sting damage at the hit position; traps and other tags do nothing.
		switch (target.tag)
		{
            case "hero":
                model.OnHitHero(stingAp, target, pos);
                break;

            case "trap":
                break;
        }
	}
}
