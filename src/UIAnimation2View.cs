/*
 * Comic sequence: BeginAnimation enables three layers in turn and reveals eight objects, five by
 * Move from 500 units aside or 300 below and three by Scale, each shown one frame after its call
 * and followed by a fixed wait. Open copies objList[6]'s TweenScale curve into defaultCurve before
 * base.Open. Total waiting is 11 s before isComplete is set.
 */
using UnityEngine;
using System.Collections;

public class UIAnimation2View : UIAnimationView {

    public override void Open()
    {
        TweenScale tween = objList[6].GetComponent<TweenScale>();
        // Assigned before base.Open, so everything base.Open does already sees this curve.
        defaultCurve = tween.animationCurve;

        base.Open();
    }

    protected override IEnumerator BeginAnimation()
    {
        GameObject targetObject = null;

        layerList[0].SetActive(true);

        targetObject = objList[0];
        // Each step: set up the move or scale, wait one frame, show the object, then wait.
        Move(targetObject, targetObject.transform.localPosition - new Vector3(500, 0, 0), targetObject.transform.localPosition, 0.8f);
        yield return null;
        targetObject.SetActive(true);
        yield return new WaitForSeconds(1.5f);


        targetObject = objList[1];
        Move(targetObject, targetObject.transform.localPosition + new Vector3(500, 0, 0), targetObject.transform.localPosition, 0.8f);
        yield return null;
        targetObject.SetActive(true);
        yield return new WaitForSeconds(1.5f);


        targetObject = objList[2];
        Move(targetObject, targetObject.transform.localPosition - new Vector3(500, 0, 0), targetObject.transform.localPosition, 0.9f);
        yield return null;
        targetObject.SetActive(true);
        yield return new WaitForSeconds(1.5f);

        targetObject = objList[3];
        Move(targetObject, targetObject.transform.localPosition - new Vector3(0, 300, 0), targetObject.transform.localPosition, 0.7f);
        yield return null;
        targetObject.SetActive(true);
        yield return new WaitForSeconds(1.5f);

        targetObject = objList[4];
        Move(targetObject, targetObject.transform.localPosition + new Vector3(500, 0, 0), targetObject.transform.localPosition, 0.8f);
        yield return null;
        targetObject.SetActive(true);
        yield return new WaitForSeconds(1.5f);




        // Layer 1 holds objects 5 and 6, layer 2 object 7.
        layerList[1].SetActive(true);

        targetObject = objList[5];
        Scale(targetObject, 0.5f, 0f);
        yield return null;
        targetObject.SetActive(true);
        yield return new WaitForSeconds(1f);

        targetObject = objList[6];
        Scale(targetObject, 0.8f, 0f);
        yield return null;
        targetObject.SetActive(true);
        yield return new WaitForSeconds(1.5f);



        layerList[2].SetActive(true);

        targetObject = objList[7];
        Scale(targetObject, 0.8f, 0f);
        yield return null;
        targetObject.SetActive(true);
        yield return new WaitForSeconds(1f);
        // 1.5×5 + 1 + 1.5 + 1 = 11 s of waiting before this point.
        isComplete = true;
    }

}
