/*
 * Base for hero special-attack modules: it finds the Hero on the host object once and caches it,
 * and turns the hero's facing into a sign for x offsets.
 */
using UnityEngine;

public class HeroAttackModule : UnitAttackModuleBase 
{
	public int skillLevel;
	public float attackRange;

	private Hero _model;
	public Hero model
	{
		get
		{
			if(_model == null)
				_model = hostObject.GetComponent<Hero>();
			return _model;
		}
	}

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
			}
			// Any facing other than left or right gives 0, which cancels every offset multiplied
			// by it.
			return 0;
		}
	}

	public override void Dispose()
	{
		_model = null;
		base.Dispose();
	}
}
