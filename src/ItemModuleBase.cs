/*
 * Shared base for battle items; OnTouchItem does nothing unless overridden.
 */
using UnityEngine;

public class ItemModuleBase : UBehaviour {
	
	public BattleItem model;
	
	public BattleItem.Type type;
	public int itemId;
	
	virtual public void OnTouchItem(GameObject host) {
		
	}
}
