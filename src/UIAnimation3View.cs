/*
 * Comic sequence: BeginAnimation enables two layers in turn and reveals nine objects, each passed
 * to Move, Scale or Rotate, shown one frame after the call and followed by a fixed wait. Moves
 * start 500 units to a side or 300 below the current local position and end at it. Waits total
 * 11.7 s before isComplete is set.
 */
using UnityEngine;
using System.Collections;

public class UIAnimation3View : UIAnimationView {

    public override void Open()
    {
        base.Open();
    }

    protected override IEnumerator BeginAnimation()
    {
        Debug.Log(1);

        GameObject targetObject = null;

        // Layer 0 holds objects 0 to 6.
        layerList[0].SetActive(true);

        targetObject = objList[0];
        // Each step: set up the effect, wait one frame, show the object, then wait.
        Move(targetObject, targetObject.transform.localPosition - new Vector3(500, 0, 0), targetObject.transform.localPosition, 0.8f);
        yield return null;
        targetObject.SetActive(true);
        yield return new WaitForSeconds(1.5f);


        targetObject = objList[1];
        Scale(targetObject, 0.6f, 0f);
        yield return null;
        targetObject.SetActive(true);
        yield return new WaitForSeconds(1.2f);


        targetObject = objList[2];
        Move(targetObject, targetObject.transform.localPosition + new Vector3(500, 0, 0), targetObject.transform.localPosition, 0.5f);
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


        targetObject = objList[5];
        Scale(targetObject, 0.8f, 0f);
        yield return null;
        targetObject.SetActive(true);
        yield return new WaitForSeconds(1.5f);

        targetObject = objList[6];
        // Object 6 is the only one passed to Rotate.
        Rotate(targetObject, 0.8f, 0f);
        yield return null;
        targetObject.SetActive(true);
        yield return new WaitForSeconds(1f);



        // Layer 1 holds objects 7 and 8.
        layerList[1].SetActive(true);

        targetObject = objList[7];
        Move(targetObject, targetObject.transform.localPosition + new Vector3(500, 0, 0), targetObject.transform.localPosition, 0.5f);
        yield return null;
        targetObject.SetActive(true);
        yield return new WaitForSeconds(1f);

        targetObject = objList[8];
        Scale(targetObject, 0.4f, 0f);
        yield return null;
        targetObject.SetActive(true);
        yield return new WaitForSeconds(1f);
        // 1.5+1.2+1.5×4+1+1+1 = 11.7 s of waiting before this point.
        isComplete = true;
    }
}
