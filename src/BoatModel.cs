/*
 * Sets the shader float _Outline on every listed object that has a renderer; a null or empty list
 * does nothing, and objects without a renderer are skipped.
 */
using UnityEngine;
using System.Collections.Generic;

public class BoatModel : UnityEngine.MonoBehaviour {
	
	public GameObject bodyObject;
	public List<GameObject> renderObjectList;

	public void SetOutlineSize(float size) {
		if (renderObjectList != null && renderObjectList.Count > 0) {
			for (int i=0, length=renderObjectList.Count; i<length; i++) {
				GameObject obj = renderObjectList[i];
				
				if (obj.transform.renderer != null) {
					obj.transform.renderer.material.SetFloat("_Outline", size);	
				}
			}
		}
	}

}
