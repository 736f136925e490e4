/*
 * Story intro for three bosses: a footstep beat, then after 1.5 seconds the EnterEffect part
 * plays, and 0.2 seconds later the screen shakes with the spin sound. StartScene sets its own
 * delays and scales listed bosses up.
 */
using UnityEngine;
using System.Collections.Generic;

public class BossIntroSceneArea3 : BossIntroSceneBase {
    private List<int> bossIdListInArea = new List<int>() {3079, 3080, 3081};
	
	protected override void OnSceneStart() {
		base.OnSceneStart();
		Invoke("OnBossSkillEffect", 1.5f);
		StartBeatSound("Monster/A1 Dinosaur step" , 0.6f, 0f);
	}
	
	protected override void OnSceneEnd() {
		base.OnSceneEnd();
	}
	
	// Boss的技能： 攻擊特效
	void OnBossSkillEffect() {
		StopBeatSound();
		GameObject obj = monster.specSetting.GetPartByName("EnterEffect");
		MonsterSkillEffect effect = obj.GetComponent<MonsterSkillEffect>();
        effect.Active = true;
		effect.StartEffect(1.4f);
		Invoke("BossSkillShake", 0.2f);
	}
	
	// Boss的技能： 螢幕晃動
	void BossSkillShake() {
		Earthquake(0.5f, 1.5f);
		PlaySFX("Monster/A3 Cactus spins");
	}
	
	override public void Init() {
		this.bossIdList	= bossIdListInArea;
		type			= Type.Stroy;
	}
	
	override public void StartScene(int bossId) {
		base.StartScene(bossId);

		// Set after base.StartScene, so these assignments replace any values it set; startDelay
		// reuses FGOutLineSize.
		startDelay		= FGOutLineSize;
		endDelay		= 1.2f;
		this.bossId 	= bossId;

		int index = this.bossIdList.FindIndex( delegate(int id) {
			return id == bossId;
		});
		
		// 找到在region裡面的Boss才會有劇情
		if (index > -1) {
			StartStroyScene(index);

			// Applied only when the id is listed, after StartStroyScene, giving 1.6 times unit
			// scale.
			monster.transform.localScale = Vector3.one * 1.6f;

		} else {
			Debug.Log("Can't Find BossID : " + bossId + " in Area 103");
		}
	}
}
