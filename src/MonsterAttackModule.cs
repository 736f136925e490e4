/*
 * Base for the monster attack modules. It provides the Monster each module acts for, the facing
 * sign and camera shake. model is looked up from hostObject on first use and cached. StartAction
 * calls SetEyeXActive(false) before a subclass begins its attack.
 */
using UnityEngine;

public class MonsterAttackModule : UnitAttackModuleBase
{
	public float		attackRange;

	Monster						_model;
	public Monster model
	{
		get
		{
			if (_model == null)
			{
				_model = hostObject.GetComponent<Monster>();
			}

			return _model;
		}
	}

	/// <summary>
	/// Returns -1 facing left, 1 facing right and 0 otherwise. Subclasses multiply offsets and
	/// throws by it.
	/// </summary>
	public int bodyDir
	{
		get
		{
			switch(model.direction)
			{
			case Role.Direction.Left:
				return -1;
			case Role.Direction.Right:
				return 1;
			default:
				return 0;
			}
		}
	}

	public override void StartAction()
	{
		base.StartAction();

		model.specSetting.SetEyeXActive(false);
	}

	protected void SetEarthQuake(float amount, float duration)
	{
		// The shake is skipped when there is no BattleController instance.
		if (BattleController.Instance != null)
		{
			BattleController.Instance.ShakeCamera(amount, duration);
		}
	}

	protected void SetCameraSize()
	{
	}
}
