/*
 * Plays a fixed nine-step reveal: layer 0 opens the sequence, and objList 0 to 8 each slide in or
 * grow from a tenth of their scale, being activated one frame after their tween is added. Layers 1
 * and 2 appear with the last two objects, and isComplete is set at the end. The arrays must hold
 * at least nine objects and three layers.
 */
using UnityEngine;
using System.Collections;

public class UIAnimation6View : UIAnimationView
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
		Move(targetObject, targetObject.transform.localPosition - new Vector3(500, 0, 0), targetObject.transform.localPosition, 0.9f);
		yield return null;
		targetObject.SetActive(true);
		
		yield return new WaitForSeconds(1.5f);
		
		targetObject = objList[1];
		// Adding 300 on y starts the object above its place, so it drops down into position over
		// 0.9 s.
		Move(targetObject, targetObject.transform.localPosition + new Vector3(0, 300, 0), targetObject.transform.localPosition, 0.9f);
		yield return null;
		targetObject.SetActive(true);
		
		yield return new WaitForSeconds(1.5f);
		
		targetObject = objList[2];
		Scale(targetObject, 0.5f, 0f);
		yield return null;
		targetObject.SetActive(true);
		
		yield return new WaitForSeconds(1.5f);
		
		targetObject = objList[3];
		Move(targetObject, targetObject.transform.localPosition + new Vector3(500, 0, 0), targetObject.transform.localPosition, 0.9f);
		yield return null;
		targetObject.SetActive(true);

		yield return new WaitForSeconds(1.5f);

		targetObject = objList[4];
		Scale(targetObject, 0.5f, 0f);
		yield return null;
		targetObject.SetActive(true);
		
		yield return new WaitForSeconds(1.5f);
		
		targetObject = objList[5];
		Move(targetObject, targetObject.transform.localPosition - new Vector3(0, 300, 0), targetObject.transform.localPosition, 0.9f);
		yield return null;
		targetObject.SetActive(true);
		
		yield return new WaitForSeconds(1f);
		
		targetObject = objList[6];
		Scale(targetObject, 0.5f, 0f);
		yield return null;
		targetObject.SetActive(true);
		
		yield return new WaitForSeconds(1f);
		
		layerList[1].SetActive(true);
		targetObject = objList[7];
		Scale(targetObject, 0.5f, 0f);
		yield return null;
		targetObject.SetActive(true);
		
		yield return new WaitForSeconds(1f);
		
		layerList[2].SetActive(true);
		targetObject = objList[8];
		Scale(targetObject, 0.5f, 0f);
		yield return null;
		targetObject.SetActive(true);
		
		yield return new WaitForSeconds(2f);
		// Waits total 13 s plus nine frames before this; a tap during that time only counts toward
		// a double-tap skip.
		isComplete = true;
	}
}
