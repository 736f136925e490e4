/*
 * Popup that opens and slides in as soon as it wakes, and destroys its own game object when
 * closed.
 */
using UnityEngine;

public class UITimeBonusRewardView : UIContainer
{
	void Awake()
	{
		Init ();
	}
	
	public override void Init( ){
		base.Init();
		Open();
	}
	
	public override void Open()
	{
		base.Open();
		
		MoveIn();	
	}
	
	public override void Closed()
	{
		base.Closed();
		
		Destroy(gameObject);
	}
}
