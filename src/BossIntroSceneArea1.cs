/*
 * Plays the story intro for the three listed bosses: a shake and footstep beat first, then a roar
 * effect, a second shake and a roar sound. StartScene maps the boss id to its position in the list
 * and passes that index to StartStroyScene.
 */
using UnityEngine;
using System.Collections.Generic;

public class BossIntroSceneArea1 : BossIntroSceneBase {

	private List<int> bossIdListInArea = new List<int>() {3025,3026,3027};
	private List<int> bgIdListInArea = new List<int>() {9, 23, 24};

	protected override void OnSceneStart() {
		base.OnSceneStart();

		// OnRoarEffect is handed to Earthquake by name; nothing in this class calls it directly.
		Earthquake(0.2f, 2f, "OnRoarEffect");

		StartBeatSound("Monster/A1 Dinosaur step" , 0.5f, 0f);
	}

	protected override void OnSceneEnd() {
		base.OnSceneEnd();
	}

	// 吼叫技能攻擊特效
	void OnRoarEffect() {
		StopBeatSound();
		GameObject sword = monster.specSetting.GetPartByName("AttackEffect3");
		MonsterSkillEffect effect = sword.GetComponent<MonsterSkillEffect>();
        effect.Active = true;
		effect.StartEffect(2.7f);

		Invoke("RoarShake", 0.3f);

		PlaySFX("Monster/A1 Dinosaur Roar");
	}

	// 吼叫時晃動
	void RoarShake() {
		Earthquake(0.3f, 2f);
	}

	override public void Init() {
		this.bossIdList = bossIdListInArea;
		this.bgIdList = bgIdListInArea;
		type = Type.Stroy;
	}

	override public void StartScene(int bossId) {
		base.StartScene(bossId);

		this.bossIdList = bossIdListInArea;

		// Boss 3026 gives index 1; an unlisted id gives -1 and only logs.
		int index = this.bossIdList.FindIndex( delegate(int id) {
			return id == bossId;
		});

		// 找到在region裡面的Boss才會有劇情
		if (index > -1) {
			StartStroyScene(index);
		} else {
			Debug.Log("Can't Find BossID : " + bossId + " in Area 101");
		}
	}
}
