using UnityEngine;

/// <summary>
/// The mark shown over one of a monster's weak points. A disabled mark (its weak point broken) is
/// hidden and stays hidden.
/// </summary>
public class WeakpointMark : UBehaviour
{
	public GameObject targetWPObject;

	private bool _isEnabled = true;
	public bool isEnabled
	{
		get { return _isEnabled; }
		set
		{
			_isEnabled = value;
			if(!_isEnabled)
			{
				Active = false;
			}
		}
	}
}
