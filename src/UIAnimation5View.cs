/*
 * Plays a fixed seven-step reveal on the objects the base class hid in Open: layer 0 is shown
 * first, and objList 0 to 6 each get a slide-in or grow tween and are activated one frame after
 * that tween is added. Layer 1 appears just before the last object, and the sequence ends by
 * setting isComplete. It needs objList to hold at least seven objects and layerList at least two.
 */
using UnityEngine;
using System.Collections;

public class UIAnimation5View : UIAnimationView
{
	public override void Open()
	{
		base.Open();
	}

	protected override IEnumerator BeginAnimation()
	{
		GameObject targetObject = null;
		layerList[0].SetActive(true);
		targetObject = objList[0];
		// Starts 500 units left of its laid-out position and slides back to it in 0.8 s; for
		// example, x=100 begins at x=-400.
		Move(targetObject, targetObject.transform.localPosition - new Vector3(500, 0, 0), targetObject.transform.localPosition, 0.8f);
		yield return null;
		targetObject.SetActive(true);
		
		yield return new WaitForSeconds(1.5f);
		
		targetObject = objList[1];
		Move(targetObject, targetObject.transform.localPosition + new Vector3(0, 300, 0), targetObject.transform.localPosition, 0.4f);
		yield return null;
		targetObject.SetActive(true);
		
		yield return new WaitForSeconds(1.2f);
		
		targetObject = objList[2];
		Scale(targetObject, 0.3f, 0f);
		yield return null;
		targetObject.SetActive(true);
		
		yield return new WaitForSeconds(1.5f);
		
		targetObject = objList[3];
		Move(targetObject, targetObject.transform.localPosition - new Vector3(0, 300, 0), targetObject.transform.localPosition, 0.7f);
		yield return null;
		targetObject.SetActive(true);
		
		yield return new WaitForSeconds(1.5f);
		
		targetObject = objList[4];
		Move(targetObject, targetObject.transform.localPosition - new Vector3(0, 300, 0), targetObject.transform.localPosition, 0.8f);
		yield return null;
		targetObject.SetActive(true);
		
		yield return new WaitForSeconds(1.5f);
		
		targetObject = objList[5];
		Move(targetObject, targetObject.transform.localPosition + new Vector3(500, 0, 0), targetObject.transform.localPosition, 0.8f);
		yield return null;
		targetObject.SetActive(true);
		
		yield return new WaitForSeconds(1.5f);
		
		layerList[1].SetActive(true);
		targetObject = objList[6];
		Scale(targetObject, 0.8f, 0f);
		yield return null;
		targetObject.SetActive(true);
		
		yield return new WaitForSeconds(2f);
		// Reached after 10.7 s of waits plus one frame per step; the setter then schedules the
		// automatic close 2 s later.
		isComplete = true;
	}
}
