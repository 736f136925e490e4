/*
 * Avatar state: makes the body kinematic without gravity and plays the Avatar animation, or Idle
 * when that animation reports a length of 0.
 */
using UnityEngine;

public class StateHeroActAvatar : StateHeroBase 
{
	public StateHeroActAvatar()
	{

	}

	public override void OnStart()
	{
		base.OnStart();
		base.rigidbody.useGravity = false;
		base.rigidbody.isKinematic = true;

		float actTime = model.PlayAnimation("Avatar");

		// if dosen't have Avatar Animation
		if(actTime == 0f)
		{
			model.PlayAnimation ("Idle");
		}
	}
}
