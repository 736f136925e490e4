/*
 * Story intro for three bosses with a timed sequence: an immediate shake, the footstep beat, the
 * EnterEffect part at 0.8 seconds, and at 2.8 seconds the AttackEffect3 part with a roar sound
 * followed by another shake. StartScene stores the boss id and starts the story only for ids in
 * the list.
 */
using UnityEngine;
using System.Collections.Generic;

public class BossIntroSceneArea4 : BossIntroSceneBase {

    private List<int> bossIdListInArea = new List<int>() {3106, 3107, 3108};
	
	protected override void OnSceneStart() {
		base.OnSceneStart();

		Earthquake(0.3f, 2.4f);
		Invoke("ShowEnterEffect", 0.8f);
		Invoke("OnBossSkillEffect", 2.8f);
		StartBeatSound("Monster/A4 Bear step" , 0.55f, 2.2f);
	}
	
	protected override void OnSceneEnd() {
		base.OnSceneEnd();
	}
	
	// Boss的技能： 攻擊特效
	void OnBossSkillEffect() {
		GameObject obj 				= monster.specSetting.GetPartByName("AttackEffect3");
		MonsterSkillEffect effect 	= obj.GetComponent<MonsterSkillEffect>();
		effect.Active				= true;
		effect.StartEffect(2.0f);

		// The delay reuses FGOutLineSize, so the shake timing follows that value.
		Invoke("BossSkillShake", FGOutLineSize);

		PlaySFX("Monster/A4 Bear Roar");
	}
	
	// Boss的技能： 螢幕晃動
	void BossSkillShake() {
		Earthquake(0.5f, 1.5f);
	}

	void ShowEnterEffect () {
		GameObject obj 				= monster.specSetting.GetPartByName("EnterEffect");
		MonsterSkillEffect effect 	= obj.GetComponent<MonsterSkillEffect>();
		effect.Active				= true;
		effect.StartEffect(2.6f);
	}
	
	override public void Init() {
		this.bossIdList	= bossIdListInArea;
		type			= Type.Stroy;
	}
	
	override public void StartScene(int bossId) {
		base.StartScene(bossId);
		
		this.bossId = bossId;
		
		// E.g. 3108 gives index 2; unknown ids only log.
		int index = this.bossIdList.FindIndex( delegate(int id) {
			return id == bossId;
		});
		
		// 找到在region裡面的Boss才會有劇情
		if (index > -1) {
			StartStroyScene(index);

		} else {
			Debug.Log("Can't Find BossID : " + bossId + " in Area 104");
		}
	}
}
