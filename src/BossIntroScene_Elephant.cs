/*
 * Elephant boss intro in event mode. The boss's position in its id list picks one of three
 * openings. The first is a fly sequence of takeoff, hover and landing that chains into an attack.
 * The others run with a step beat and a 3s ground shake before attacking. Every step is scheduled
 * with Invoke by method name, and each opening ends with a timer on OnSceneEnd.
 */
using UnityEngine;
using System.Collections.Generic;

public class BossIntroScene_Elephant : BossIntroSceneBase 
{
	public enum OpeningType
	{
		Opening1,
		Opening2,
		Opneing3
	}
	
	List<int> bossIdListInArea = new List<int>()
	{
		3115,
		3116,
		3117
	};
	
	int animIndex = 0;
	
	/// <summary>
	/// Name of the method that OnFlyEnd invokes after landing.
	/// </summary>
	string flyEndCallback;

	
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
	
	/// <summary>
	/// The FlyEnd clip is played first only to read its length; FlyStart is played right after. The
	/// return value is the full flight time. For example, a 1s start, a 2s hover and a 1s landing
	/// return 4, which then serves as the length of the looping fly sound.
	/// </summary>
	float SetFlyAction(float duration, string callbackName)
	{
		flyEndCallback = callbackName;
		
		float endLength = monster.PlayAnimation("FlyEnd");
		float start = monster.PlayAnimation("FlyStart");
		
		
		Invoke("SetFlyingAction", start);
		Invoke("SetFlyEnd", start + duration);
		
		return endLength + start + duration;
	}
	
	void SetFlyingAction()
	{
		Debug.Log("------------- FLYING -----------------");
		monster.PlayAnimation("Flying");
	}
	
	void SetFlyEnd()
	{
		Debug.Log("------------- FLY END -----------------");
		float endLength = monster.PlayAnimation("FlyEnd");		
		Invoke("OnFlyEnd", endLength);
	}
	
	/// <summary>
	/// Invoking by name with a 0 delay runs the stored callback on the next Invoke check, not
	/// inline.
	/// </summary>
	void OnFlyEnd()
	{
		Debug.Log("------------- FLY Landing -----------------");
		
		if( !string.IsNullOrEmpty(flyEndCallback) )
		{
			Invoke(flyEndCallback, 0);
		}
	}
	
	void StartOpeing1()
	{
		Debug.Log("------------Elephant Intro 1-----------");
		
		float landingDelay = SetFlyAction(2f, "OnLaning");
		PlayLoopSFX("Monster/E1 Elephant fly", landingDelay);
	}
	
	void OnLandingQuake()
	{
		Earthquake(0.4f, 0.5f, string.Empty);
	}
	
	void OnLaning()
	{
		Debug.Log("-------------------On Landing--------------------");
		monster.PlayAnimation("Idle");
		
		OnLandingQuake();
		
		PlaySFX("Monster/E1 Elephant step");
		
		Invoke("ShowAttack1", 0.6f);
		PlaySFX("Monster/E1 Elephant rush", 0.6f);
	}
	
	void StopWalking()
	{
		StopBeatSound();
		monster.PlayAnimation("Idle");
	}
	
	void ShowAttack1()
	{
		float length = monster.PlayAnimation("Attack1");
		Invoke("OnSceneEnd", length + 1f);
		Invoke("ShowAtackEffect1", 2.1f);
	}
	
	void ShowAtackEffect1()
	{
		ShowAttackEffect("AttackEffect1", 1.2f);		
	}
	
	/// <summary>
	/// Walking stops at 3.2s and the attack follows at 4s, while the ground shakes for the first
	/// 3s.
	/// </summary>
	void StartOpeing2()
	{
		monster.PlayAnimation("Run");
		Invoke("StartAttack2", 4f);
		Invoke("StopWalking", 3.2f);
		Earthquake(0.2f, 3);
		
		StartBeatSound("Monster/E1 Elephant step", 0.5f);
	}
	
	void StartAttack2()
	{
		float length = monster.PlayAnimation("Attack2");
		Invoke("ShowAttackEffect2", 1.2f);
		Invoke("OnSceneEnd", length + 0.6f);

		PlaySFX("Monster/E1 Elephant squat");
	}
	
	void ShowAttackEffect2()
	{
		Earthquake(0.4f, 0.7f);
		ShowAttackEffect("AttackEffect2", 0.7f);
	}
	
	
	/// <summary>
	/// Walking stops at 3s, and 0.5s later the Attack3 clip plays.
	/// </summary>
	void StartOpeing3()
	{
		monster.PlayAnimation("Run");
		Invoke("ShowAttackEffect3", 3.5f);
		Invoke("StopWalking", 3f);
		Earthquake(0.2f, 3);
		
		StartBeatSound("Monster/A1 Dinosaur step", 0.5f);
	}
	
	void ShowAttackEffect3()
	{
		float length = monster.PlayAnimation("Attack3");
		Invoke("OnSceneEnd", length + 0.6f);
		
		PlaySFX("Monster/E1 Elephant Nose");
	}
	

	public override void Init()
	{		
		bossIdList = bossIdListInArea;
		type = Type.Event;
	}
	
	/// <summary>
	/// A boss id that is not in the list is only logged, so no scene is built and OnSceneEnd is
	/// never scheduled.
	/// </summary>
	public override void StartScene(int bossID)
	{
		base.StartScene(bossID);
		
		animIndex = bossIdList.FindIndex((int id) => id == bossId);
		
		if ( animIndex > -1 )
		{
			Debug.Log("Find BossID : " + bossId + " in Area 302");
			
			startDelay = 0.05f;
			endDelay = 2;
			StartEventScene(animIndex);
		}
		else
		{
			Debug.Log("Can't Find BossID : " + bossId + " in Area 302");
		}
	}
	
}
