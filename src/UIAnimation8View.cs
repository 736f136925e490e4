/*
 * Plays a seven-step reveal that mostly grows objects from a tenth of their scale, with one
 * left-side slide for objList 2. Layers 1 and 2 are added before the last two objects, and
 * isComplete is set at the end; it needs seven objects and three layers.
 */
using UnityEngine;
using System.Collections;

public class UIAnimation8View : UIAnimationView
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
		Scale(targetObject, 0.8f, 0f);
		yield return null;
		targetObject.SetActive(true);
		
		yield return new WaitForSeconds(1.5f);
		
		targetObject = objList[1];
		Scale(targetObject, 0.8f, 0f);
		yield return null;
		targetObject.SetActive(true);

		yield return new WaitForSeconds(1.5f);

		targetObject = objList[2];
		Move(targetObject, targetObject.transform.localPosition - new Vector3(500, 0, 0), targetObject.transform.localPosition, 0.9f);
		yield return null;
		targetObject.SetActive(true);

		yield return new WaitForSeconds(1.5f);

		targetObject = objList[3];
		Scale(targetObject, 0.6f, 0f);
		yield return null;
		targetObject.SetActive(true);
		
		yield return new WaitForSeconds(1.5f);
		
		targetObject = objList[4];
		// At 1.0 s this is the slowest grow in the sequence.
		Scale(targetObject, 1.0f, 0f);
		yield return null;
		targetObject.SetActive(true);
		
		yield return new WaitForSeconds(1.5f);
		
		layerList[1].SetActive(true);
		targetObject = objList[5];
		Scale(targetObject, 0.6f, 0f);
		yield return null;
		targetObject.SetActive(true);

		yield return new WaitForSeconds(2f);

		layerList[2].SetActive(true);
		targetObject = objList[6];
		Scale(targetObject, 0.5f, 0f);
		yield return null;
		targetObject.SetActive(true);
		
		yield return new WaitForSeconds(1f);
		// Reached after 10.5 s of waits, leaving 2 s before the automatic close.
		isComplete = true;
	}
}
