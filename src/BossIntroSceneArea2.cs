/*
 * Story intro for three bosses: a footstep beat, and after 3 seconds the beat stops, the
 * AttackEffect3 part plays with a spin sound, and a screen shake follows. StartScene stores the
 * boss id and runs the story only for listed ids, at their list index.
 */
using System.Collections.Generic;
using UnityEngine;

public class BossIntroSceneArea2 : BossIntroSceneBase {

    private List<int> bossIdListInArea = new List<int>(){3052,3053,3054};

	protected override void OnSceneStart() {
		base.OnSceneStart();

		Invoke("OnBossSkillEffect", 3f);

		StartBeatSound("Monster/A2 Monkfish step" , 0.8f, 0f);
	}

	protected override void OnSceneEnd() {
		base.OnSceneEnd();
	}
	
	// Boss的技能： 攻擊特效
	void OnBossSkillEffect() {
		StopBeatSound();
		GameObject obj = monster.specSetting.GetPartByName("AttackEffect3");
		MonsterSkillEffect effect = obj.GetComponent<MonsterSkillEffect>();
        effect.Active = true;
		effect.StartEffect(1f);
		// The shake delay reuses the FGOutLineSize value, so changing that value also moves this
		// shake.
		Invoke("BossSkillShake", FGOutLineSize);

		PlaySFX("Monster/A2 Monkfish spin");
	}

	// Boss的技能： 螢幕晃動
	void BossSkillShake() {
		Earthquake(0.5f, 0.8f);
	}

	override public void Init() {
		this.bossIdList	= bossIdListInArea;
		type			= Type.Stroy;
	}
	
	override public void StartScene(int bossId) {
		base.StartScene(bossId);

		this.bossId = bossId;

		int index = this.bossIdList.FindIndex( delegate(int id) {
			return id == bossId;
		});

		// 找到在region裡面的Boss才會有劇情
		if (index > -1) {
			StartStroyScene(index);
		} else {
			Debug.Log("Can't Find BossID : " + bossId + " in Area 102");
		}
	}

}
