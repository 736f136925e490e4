/*
 * Alpaca boss intro in event mode. The boss's position in its three-id list selects an opening.
 * Each opening runs for 2s with a walking beat, waits 0.5s and then plays an attack. The whole
 * timeline is chained through Invoke calls on method names, and a timer on OnSceneEnd closes the
 * scene.
 */
using UnityEngine;
using System.Collections.Generic;

public class BossIntroScene_Alpaca : BossIntroSceneBase
{
	public enum OpeningType
	{
		Opening1,
		Opening2,
		Opneing3
	}
	
	/// <summary>
	/// Order matters: the position of an id is both its EventIntro asset number and its
	/// OpeningType.
	/// </summary>
	List<int> bossIdListInArea = new List<int>()
	{
		3145,
		3146,
		3147
	};
	
	int animIndex = 0;

	
	protected override void OnSceneStart()
	{
		monster.HideStateUI();
		
		// Index 0 runs the "Opening" clip sequence from StartOpeningDefault.
		switch ((OpeningType)animIndex) 
		{
		case OpeningType.Opening1:
				StartOpeningDefault();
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
	/// The arrival callback and StopRunning share the same delay. That delay ends the 0.4s walk
	/// beat, which was started with no duration of its own.
	/// </summary>
	void StartRunAction(float duration, string callback)
	{
		monster.PlayAnimation("Run", 2);
		
		StartBeatSound("Monster/E3 Alpaca Walk", 0.4f);

		Invoke(callback, duration);
		Invoke("StopRunning", duration);
	}
	
	void StopRunning()
	{
		StopBeatSound();
		monster.PlayAnimation("Idle");
	}
	
	GameObject attackEffect = null;
	
	// Opening1 --------------------------------------------------
	void StartOpeing1()
	{
		float moveDuration = 2f;
		
		StartRunAction(moveDuration, "OnGetPostion1");
	}
	
	void OnGetPostion1()
	{
		Invoke("ShowKnockAttack", 0.5f);
	}
	
	void ShowKnockAttack()
	{
		float length = monster.PlayAnimation("Attack3");
		Invoke("ShowKnockEffect", 1.0f);
		Invoke("OnKnockQuake", 1.0f);
		
		Invoke("OnSceneEnd", length + 1f);
		
		PlaySFX("Monster/E3 Alpaca Jump", 1.0f);
		
		
	}
	
	void ShowKnockEffect()
	{
		ShowAttackEffect("KnockEffect", 1.2f);
	}
	
	void OnKnockQuake()
	{
		Earthquake(0.4f, 0.5f, string.Empty);
	}
	
	// Opening2 --------------------------------------------------
	void StartOpeing2()
	{
		float moveDuration = 2f;
		
		StartRunAction(moveDuration, "OnGetPostion2");
	}
	
	void OnGetPostion2()
	{
		Invoke("StartSwipeAttack", 0.5f);
	}
	
	void StartSwipeAttack()
	{
		float length = monster.PlayAnimation("Attack1");
		Invoke("OnSceneEnd", length + 0.6f);
		
		PlaySFX("Monster/E3 Alpaca Attack", 0.55f);
	}
	
	// Opening3 --------------------------------------------------
	void StartOpeing3()
	{
		float moveDuration = 2f;
		StartRunAction(moveDuration, "OnGetPostion3");
	}
	
	void OnGetPostion3()
	{
		Invoke("ShowKickAttack", 0.5f);
	}
	
	/// <summary>
	/// The kick effect and quake start 1.8s into the clip, while the scene ends 0.6s after the clip
	/// finishes.
	/// </summary>
	void ShowKickAttack()
	{
		float length = monster.PlayAnimation("Attack2");		
		Invoke("OnSceneEnd", length + 0.6f);
		Invoke("ShowKickEffect", 1.8f);
		PlaySFX("Monster/E3 Alpaca Kick", 0.6f);
	}
	
	void ShowKickEffect()
	{
		OnKnockQuake();
		attackEffect = monster.specSetting.GetPartByName("KickEffect");
		attackEffect.SetActive(true);
	}
	
	// Default --------------------------------------------
	void StartOpeningDefault()
	{
		float moveDuration = 2f;
		
		StartRunAction(moveDuration, "OnGetPostion");
	}
	
	void OnGetPostion()
	{
		Invoke("ShowAlpacaOpeningAction", 0.5f);
	}
	
	/// <summary>
	/// The knock effect, the quake and the jump sound are all timed to 1.6s into the clip, so that
	/// they land together.
	/// </summary>
	void ShowAlpacaOpeningAction()
	{
		float length = monster.PlayAnimation("Opening");
		Invoke("ShowKnockEffect", 1.6f);
		Invoke("OnKnockQuake", 1.6f);
		
		Invoke("OnSceneEnd", length + 1f);
		
		PlaySFX("Monster/E3 Alpaca Jump", 1.6f);
		
	}
	
	public override void Init()
	{		
		bossIdList = bossIdListInArea;
		type = Type.Event;
	}
	
	/// <summary>
	/// The delays are set before StartEventScene so they are in place when it schedules
	/// OnSceneStart.
	/// </summary>
	public override void StartScene(int bossID)
	{
		base.StartScene(bossID);
		
		animIndex = bossIdList.FindIndex((int id) => id == bossId);
		
		if ( animIndex > -1 )
		{
			Debug.Log("Find BossID : " + bossId + " in Area 351");
			
			startDelay = 0.05f;
			endDelay = 2;

			StartEventScene(animIndex);
		}
		else
		{
			Debug.Log("Can't Find BossID : " + bossId + " in Area 351");
		}
	}
}
