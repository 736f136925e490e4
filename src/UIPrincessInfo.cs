/*
 * An element whose Awake only calls Init and adds nothing else.
 */
using UnityEngine;

public class UIPrincessInfo : UIElement
{
	public UIPrincessInfo()
	{
	}
	
	void Awake() 
	{
		Init();		
	}
}
