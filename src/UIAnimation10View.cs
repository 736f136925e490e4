/*
 * Comic sequence: BeginAnimation enables three layers in turn and reveals eight objects, each
 * passed to Move or Scale, then shown one frame later and followed by a fixed wait. Move gets a
 * start point 500 units left or right of the object's current local position and that position as
 * its end. The waits add up to 12.7 s plus eight frames before isComplete is set.
 */
using UnityEngine;
using System.Collections;

public class UIAnimation10View : UIAnimationView {

    public override void Open()
    {
        base.Open();
    }

    protected override IEnumerator BeginAnimation()
    {
        Debug.Log(1);

        GameObject targetObject = null;

        // Layer 0 holds objects 0 to 5.
        layerList[0].SetActive(true);

        targetObject = objList[0];
        // Same step pattern throughout: set up the move or scale, wait one frame, show the object,
        // then wait.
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
        Move(targetObject, targetObject.transform.localPosition - new Vector3(0, 500, 0), targetObject.transform.localPosition, 0.7f);
        yield return null;
        targetObject.SetActive(true);
        yield return new WaitForSeconds(1.5f);

        targetObject = objList[5];
        Move(targetObject, targetObject.transform.localPosition + new Vector3(500, 0, 0), targetObject.transform.localPosition, 0.7f);
        yield return null;
        targetObject.SetActive(true);
        yield return new WaitForSeconds(1.5f);




        // Layer 1 holds object 6, layer 2 object 7.
        layerList[1].SetActive(true);

        targetObject = objList[6];
        Scale(targetObject, 0.8f, 0f);
        yield return null;
        targetObject.SetActive(true);
        yield return new WaitForSeconds(2f);



        layerList[2].SetActive(true);

        targetObject = objList[7];
        Move(targetObject, targetObject.transform.localPosition - new Vector3(500, 0, 0), targetObject.transform.localPosition, 0.4f);
        yield return null;
        targetObject.SetActive(true);
        yield return new WaitForSeconds(2f);
        // 1.5+1.2+1.5+1.5+1.5+1.5+2+2 = 12.7 s of waiting before this point.
        isComplete = true;
    }

}
