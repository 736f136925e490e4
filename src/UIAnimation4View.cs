/*
 * Comic sequence started from Unity's Start by coroutine name: BeginAnimation enables three layers
 * in turn and reveals eight objects, seven by Scale and one by Move from 500 units left, each
 * shown one frame after its call and followed by a fixed wait totalling 12.5 s before isComplete
 * is set.
 */
using UnityEngine;
using System.Collections;

public class UIAnimation4View : UIAnimationView {

    void Start()
    {
        // Started by name, so it can also be stopped with StopCoroutine("BeginAnimation").
        StartCoroutine("BeginAnimation");
    }

    public override void Open()
    {
        base.Open();
    }

    protected override IEnumerator BeginAnimation()
    {
        GameObject targetObject = null;

        layerList[0].SetActive(true);
        
        targetObject = objList[0];
        // Each step: set up the effect, wait one frame, show the object, then wait.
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
        Scale(targetObject, 1f, 0f);
        yield return null;
        targetObject.SetActive(true);
        yield return new WaitForSeconds(1.5f);



        // Layer 1 holds objects 5 and 6, layer 2 object 7.
        layerList[1].SetActive(true);

        targetObject = objList[5];
        Scale(targetObject, 1f, 0f);
        yield return null;
        targetObject.SetActive(true);
        yield return new WaitForSeconds(1f);

        targetObject = objList[6];
        Scale(targetObject, 1f, 0f);
        yield return null;
        targetObject.SetActive(true);
        yield return new WaitForSeconds(2f);



        layerList[2].SetActive(true);
        
        targetObject = objList[7];
        Scale(targetObject, 0.5f, 0f);
        yield return null;
        targetObject.SetActive(true);
        yield return new WaitForSeconds(2f);
        // 1.5×5 + 1 + 2 + 2 = 12.5 s of waiting before this point.
        isComplete = true;
    }

}
