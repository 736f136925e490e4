/*
 * Opening comic for the tutorial: BeginAnimation enables three layers in turn and reveals seven
 * objects, each passed to Move or Scale, then shown one frame later and followed by a fixed wait.
 * When the user's tutorial value is 1, analytics events are sent at the start and at close. Open
 * copies objList[5]'s TweenScale curve into defaultCurve before base.Open.
 */
using UnityEngine;
using System.Collections;

public class UIAnimation1View : UIAnimationView {

    public override void Open()
    {
        TweenScale tween = objList[5].GetComponent<TweenScale>();
        // Assigned before base.Open, so everything base.Open does already sees this curve.
        defaultCurve = tween.animationCurve;

        base.Open();
    }

    protected override IEnumerator BeginAnimation()
    {
        // The tutorial event is sent only while the tutorial value is 1.
        if (Global.UserData.tutorial == 1)
        {
            GAIState.Send("tutorial", "NU-03-startcomic");
        }

        GameObject targetObject = null;

        layerList[0].SetActive(true);

        targetObject = objList[0];
        // Each step: set up the move or scale, wait one frame, show the object, then wait a fixed
        // time.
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
        // Object 3 enters from 300 units below its position, not from the side.
        Move(targetObject, targetObject.transform.localPosition - new Vector3(0, 300, 0), targetObject.transform.localPosition, 0.7f);
        yield return null;
        targetObject.SetActive(true);
        yield return new WaitForSeconds(1.5f);

        targetObject = objList[4];
        Move(targetObject, targetObject.transform.localPosition + new Vector3(500, 0, 0), targetObject.transform.localPosition, 0.8f);
        yield return null;
        targetObject.SetActive(true);
        yield return new WaitForSeconds(1.5f);




        // Layer 1 holds object 5, layer 2 object 6.
        layerList[1].SetActive(true);

        targetObject = objList[5];
        Scale(targetObject, 0.8f, 0f);
        yield return null;
        targetObject.SetActive(true);
        yield return new WaitForSeconds(1.5f);



        layerList[2].SetActive(true);

        targetObject = objList[6];
        // The last object starts 800 units to the left with the shortest value, 0.2.
        Move(targetObject, targetObject.transform.localPosition - new Vector3(800, 0, 0), targetObject.transform.localPosition, 0.2f);
        yield return null;
        targetObject.SetActive(true);
        yield return new WaitForSeconds(1f);
        // Waits add up to 1.5×6 + 1 = 10 s before this point; AutoClose follows 2 s later.
        isComplete = true;
        Invoke("AutoClose",2);
    }
    public override void Skip() 
    {
        base.Skip();
    }

    public override void Closed()
    {
        // Checked at close as well, with the same tutorial condition as at start.
        if (Global.UserData.tutorial == 1)
        {
            GAIState.Send("tutorial", "NU-04-end-comic");
        }
        base.Closed();
    }
}
