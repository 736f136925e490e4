/*
 * Plays a seven-step reveal over objList 0 to 6, switching on layers 0, 1 and 2 along the way,
 * then marks the view complete. Each object gets a horizontal slide or grow tween and is shown a
 * frame later. It assumes at least seven objects and three layers.
 */
using UnityEngine;
using System.Collections;

public class UIAnimation7View : UIAnimationView
{
	public override void Open()
	{
		base.Open();
	}

	protected override IEnumerator BeginAnimation()
	{
		Debug.Log(1);
		GameObject targetObject = null;
		layerList[0].SetActive(true);
		targetObject = objList[0];
		Move(targetObject, targetObject.transform.localPosition - new Vector3(500, 0, 0), targetObject.transform.localPosition, 0.8f);
		yield return null;
		targetObject.SetActive(true);
		
		yield return new WaitForSeconds(1.5f);
		
		targetObject = objList[1];
		Scale(targetObject, 0.5f, 0f);
		yield return null;
		targetObject.SetActive(true);
		
		yield return new WaitForSeconds(1.2f);
		
		targetObject = objList[2];
		// Adding 500 on x starts the object to the right, so it slides in leftward, opposite to
		// the next step.
		Move(targetObject, targetObject.transform.localPosition + new Vector3(500, 0, 0), targetObject.transform.localPosition, 0.8f);
		yield return null;
		targetObject.SetActive(true);
		
		yield return new WaitForSeconds(1.5f);
		
		targetObject = objList[3];
		Move(targetObject, targetObject.transform.localPosition - new Vector3(500, 0, 0), targetObject.transform.localPosition, 0.7f);
		yield return null;
		targetObject.SetActive(true);
		
		yield return new WaitForSeconds(1.5f);
		
		targetObject = objList[4];
		Move(targetObject, targetObject.transform.localPosition + new Vector3(500, 0, 0), targetObject.transform.localPosition, 0.7f);
		yield return null;
		targetObject.SetActive(true);
		
		yield return new WaitForSeconds(1.5f);
		
		layerList[1].SetActive(true);
		targetObject = objList[5];
		Scale(targetObject, 0.8f, 0f);
		yield return null;
		targetObject.SetActive(true);
		
		yield return new WaitForSeconds(1f);
		
		layerList[2].SetActive(true);
		targetObject = objList[6];
		// The final slide is the fastest at 0.4 s, after layer 2 has been turned on.
		Move(targetObject, targetObject.transform.localPosition - new Vector3(500, 0, 0), targetObject.transform.localPosition, 0.4f);
		yield return null;
		targetObject.SetActive(true);
		
		yield return new WaitForSeconds(2f);
		// Reached after 10.2 s of waits; the base setter then closes the view 2 s later unless a
		// tap closes it first.
		isComplete = true;
	}
}
