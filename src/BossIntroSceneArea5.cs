/*
 * Story intro for three bosses with no timed effects: it only plays a fly sound at start.
 * StartScene stores the boss id and starts the story at the id's list index, logging ids that are
 * not listed.
 */
using UnityEngine;
using System.Collections.Generic;

public class BossIntroSceneArea5 : BossIntroSceneBase {

    private List<int> bossIdListInArea = new List<int>() {3142, 3143, 3144};

	
	protected override void OnSceneStart() {
		base.OnSceneStart();

		PlaySFX("Monster/A5 BigMouth fly");
	}
	
	protected override void OnSceneEnd() {
		base.OnSceneEnd();
	}

	override public void Init() {
		this.bossIdList	= bossIdListInArea;
		type			= BossIntroSceneBase.Type.Stroy;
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
			Debug.Log("Can't Find BossID : " + bossId + " in Area 105");
		}
	}
}
