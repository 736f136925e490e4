/*
 * Runs the same seven-step slide and grow sequence over objList 0 to 6 and layers 0 to 2, with the
 * same tween durations as UIAnimation7View. It differs only in a 2 s pause before the last object,
 * then marks the view complete.
 */
using UnityEngine;
using System.Collections;

public class UIAnimation9View : UIAnimationView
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
		// Subtracting 500 on x puts the start to the left, so the object slides right into its
		// laid-out spot over 0.8 s.
		Move(targetObject, targetObject.transform.localPosition - new Vector3(500, 0, 0), targetObject.transform.localPosition, 0.8f);
		yield return null;
		targetObject.SetActive(true);
		
		yield return new WaitForSeconds(1.5f);
		
		targetObject = objList[1];
		Scale(targetObject, 0.5f, 0f);
		yield return null;
		targetObject.SetActive(true);
		
		// The shorter 1.2 s pause follows the 0.5 s grow of objList 1.
		yield return new WaitForSeconds(1.2f);
		
		targetObject = objList[2];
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
		
		yield return new WaitForSeconds(2f);
		
		layerList[2].SetActive(true);
		targetObject = objList[6];
		Move(targetObject, targetObject.transform.localPosition - new Vector3(500, 0, 0), targetObject.transform.localPosition, 0.4f);
		yield return null;
		targetObject.SetActive(true);
		
		yield return new WaitForSeconds(2f);
		// Reached after 11.2 s of waits; the base class then auto-closes 2 s later.
		isComplete = true;
	}
}
