/*
 * Base class for hero act states. It caches the Hero component from the same GameObject and plays
 * body animations.
 */
using UnityEngine;

public class StateHeroBase : StateBase {
	private Hero _model;
	public Hero model {
		get{
			if(_model == null){
				_model = GetComponent<Hero>();
			}
			
			return _model;
		}
	}

	/// <summary>
	/// Returns the clip length in seconds, or 0 if there is no Animation component or no clip with
	/// that name. Callers use the length to time their next step.
	/// </summary>
	protected float PlayAnimation(string name){
		if(model.bodyObject.animation == null)
			return 0;
		
		if(model.bodyObject.animation[name] != null){
			model.bodyObject.animation.Play(name, PlayMode.StopAll);
			float time = model.bodyObject.animation[name].length;
			return time;
		}
		
		return 0;
	}
}
