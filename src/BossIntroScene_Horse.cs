/*
 * Horse boss intro in event mode. The boss's position in its id list picks one of three entry
 * clips. Each clip ends the scene 0.5s after it finishes, and each has its own fly or roar sound.
 */
using UnityEngine;
using System.Collections.Generic;

public class BossIntroScene_Horse : BossIntroSceneBase 
{	
	public enum OpeningType
	{
		Opening1,
		Opening2,
		Opneing3
	}
	
	
	List<int> bossIdListInArea = new List<int>()
	{
		3148,
		3149,
		3150
	};
	
	int animIndex = 0;

	protected override void OnSceneStart()
	{
		monster.HideStateUI();
		
		switch ((OpeningType)animIndex) 
		{
		case OpeningType.Opening1:
				StartOpeing1();
				break;
			
			case OpeningType.Opening2:
				StartOpeing2();
				break;
			
			case OpeningType.Opneing3:
				StartOpeing3();
				break;
		}
	}
	
	void StartOpeing1()
	{
		float length = monster.PlayAnimation("Enter1");
		Invoke("OnSceneEnd", length + 0.5f);
		
		PlayLoopSFX("Monster/E303 BOSS Fly", 2);
	}
	
	void StartOpeing2()
	{
		// The wrap mode is set on the clip before it plays: Enter2 plays once, and Enter3 loops.
		monster.GetAnimation()["Enter2"].wrapMode = WrapMode.Once;
		float length = monster.PlayAnimation("Enter2");
		Invoke("OnSceneEnd", length + 0.5f);
		
		PlayLoopSFX("Monster/E303 BOSS Fly", 2);
	}
	
	void StartOpeing3()
	{
		monster.GetAnimation()["Enter3"].wrapMode = WrapMode.Loop;
		float length = monster.PlayAnimation("Enter3");
		Invoke("OnSceneEnd", length + 0.5f);
		
		// The roar repeats every 0.6s and is stopped after 3.5s, which gives about six roars.
		StartBeatSound("Monster/E303 BOSS Roar", 0.6f, 3.5f);
	}
	
	public override void Init()
	{		
		bossIdList = bossIdListInArea;
		type = Type.Event;
	}
	
	public override void StartScene(int bossID)
	{
		base.StartScene(bossID);
		
		animIndex = bossIdList.FindIndex((int id) => id == bossId);
		
		if ( animIndex > -1 )
		{
			startDelay = 0.05f;
			endDelay = 2;
			
			StartEventScene(animIndex);
		}
		else
		{
			Debug.Log("Can't Find BossID : " + bossId + " in Area 301");
		}
	}
}
