/*
 * Plays the lose sequence as a chain of timed steps. First the queen's Lose animation plays, then
 * she turns to y 310 over 0.3 s. When the turn finishes, she plays Attack, and 0.44 s in, the hero
 * is turned and flown off. Once Attack ends, she turns back to her saved angle and returns to
 * Idle.
 */
using UnityEngine;

public class StateHeroGroupActLose : StateHeroGroupBase{
	private Vector3 queenStartPosistion;
	private Vector3 queenStartAngles;
	private float queenActTime;
	private float queenHitTime;
	private float heroFlyTime;
	private Vector3 heroFlyOffset = new Vector3(50, 20, 0);

	public override void OnStart(){
		base.OnStart();
		StartAction();
	}

	private void StartAction(){
		float actTime = model.queen.PlayAnimation("Lose");
		Invoke("StartQueenRote", actTime);
	}
	
	private void StartQueenRote(){
		queenStartPosistion = model.queen.transform.localPosition;
		queenStartAngles = model.queen.transform.localRotation.eulerAngles;

		float time = 0.3f;

		iTween.RotateTo(
			model.queen.gameObject,
			iTween.Hash("y",310f,
				"time",time,
				"onComplete","OnQueenRoteOver"
				,"onCompleteTarget", gameObject,
				"easeType",iTween.EaseType.linear)
			);
	}

	private void OnQueenRoteOver(){
		queenActTime = model.queen.PlayAnimation("Attack");
		queenHitTime = 0.44f;
		Invoke("HeroFly", queenHitTime);
	}

	/// <summary>
	/// The hero turns 60 degrees about y and moves linearly by 50 in x and 20 in y over 3.6 s.
	/// </summary>
	private void HeroFly(){
		heroFlyTime = 3.6f;
		Vector3 pos = model.hero.transform.position + heroFlyOffset;
		Vector3 ang = model.hero.transform.localRotation.eulerAngles;
		model.hero.transform.localRotation = Quaternion.Euler(ang + Vector3.up*-60);
		
		iTween.MoveTo(
			model.hero.gameObject,
			iTween.Hash( "x", pos.x, "y", pos.y,
				"time", heroFlyTime,
				"easeType",iTween.EaseType.linear
				)
			);

		// This waits for the rest of the Attack clip. With a 1.0 s clip, the return turn starts
		// 0.56 s after the hero launches.
		float time = queenActTime - queenHitTime;
		Invoke("OnQueenHitOver", time);
	}

	private void OnQueenHitOver(){
		float time = 0.24f;
		float delay = 0.3f;

		iTween.RotateTo(
			model.queen.gameObject,
			iTween.Hash("y",queenStartAngles.y,
				"time",time,
				"delay",delay,
				"easeType",iTween.EaseType.linear)
			);

		// Idle resumes when the delayed 0.24 s turn finishes, 0.54 s after this call.
		Invoke("ResetQueenState", time + delay);
	}

	private void ResetQueenState(){
		model.queen.PlayAnimation("Idle");
	}
}
