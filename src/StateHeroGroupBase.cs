using UnityEngine;

/// <summary>
/// Base class for group act states, caching the HeroGroup found on the same GameObject.
/// </summary>
public class StateHeroGroupBase : StateBase {
	private HeroGroup _model;
	public HeroGroup model {
		get{
			if(_model == null){
				_model = gameObject.GetComponent<HeroGroup>();
			}
			
			return _model;
		}
	}
}
