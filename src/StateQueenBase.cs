using UnityEngine;

public class StateQueenBase : StateBase
{
	private Queen _model;
	public Queen model
	{
		get
		{
			if(_model == null)
			{
				_model = GetComponent<Queen>();
			}
			return _model;
		}
	}

	/// <summary>
	/// Returns the clip length, or 0 when there is no body, no Animation or no clip of that name.
	/// </summary>
	protected float PlayAnimation(string name)
	{
		if(model.bodyObject == null || model.bodyObject.animation == null)
			return 0;

		if(model.bodyObject.animation[name] == null)
			return 0;

		return model.PlayAnimation(name);
	}

	/// <summary>
	/// Places the princess at her battle start spot pulled back by the charge: a full charge
	/// (scale 1) is CHARGE_DISTANCE to the left.
	/// </summary>
	protected void SetChargePosition(float scale)
	{
		Vector3 pos = model.battleStartPos;
		transform.localPosition = new Vector3(pos.x - Queen.CHARGE_DISTANCE * Mathf.Clamp01(scale), transform.localPosition.y, pos.z);
	}
}
