/*
 * Animated finger overlay with two self-repeating loops. The drag loop tweens root from pos1 to
 * pos2, switches to the pressed finger with a touch ripple, tweens on to pos3, then restarts after
 * a pause. The tap loop alternates finger1 and finger2 through Invoke. Both loops restart
 * themselves through iTween callbacks or Invoke by method name, so the Hide methods end them by
 * stopping the tweens and cancelling those names.
 */
using UnityEngine;

public class FingerHint : MonoBehaviour
{
    public GameObject root;
    public GameObject finger1;
    public GameObject finger2;
    public GameObject touchPoint;
    public tk2dSprite touchCircle;

    private Transform tf;
    public Transform TF
    {
        get
        {
            if (tf == null)
            {
                tf = gameObject.transform;
            }

            return tf;
        }
    }

    private bool active = false;
    public bool Active
    {
        get
        {
            return active;
        }
        set
        {
            active = value;
            gameObject.SetActive(active);
        }
    }

    /// <summary>
    /// Setting it zeroes local position, so a caller that wants another spot sets TF.position
    /// afterwards.
    /// </summary>
    public Transform parent
    {
        get
        {
            return TF.parent;
        }
        set
        {
            TF.parent = value;
            TF.localPosition = Vector3.zero;
        }
    }
    public GameObject parentObject
    {
        get
        {
            return parent.gameObject;
        }
        set
        {
            parent = value.transform;
        }
    }

    /// <summary>
    /// Local positions of root along the drag path: start, press point and release point.
    /// </summary>
    private Vector2 pos1 = new Vector2(5,-5);
    private Vector2 pos2 = new Vector2(0.15f, -0.36f);
    private Vector2 pos3 = new Vector2(-2, -2.2f);
    private float hintInterval = 0.8f;

    public void Init()
    {
        Active = false;

    }

    // 드래그 하는 핸트 보이기
    public void ShowDragHint()
    {
        finger1.SetActive(false);
        finger2.SetActive(false);
        HideTouchEffect();

        StartDragAction();
    }
    // 드래그 하는 핸트 숨기기
    public void HideDragHint()
    {
        finger1.SetActive(false);
        finger2.SetActive(false);
        HideTouchEffect();

        iTween.Stop(root);
        // Cancelling the pending restart, together with stopping the tween, ends the drag loop.
        CancelInvoke("ShowDragHint");
    }

    // 탭 하는 핸트 보이기
    public void ShowTapHint()
    {
        Debug.Log("[1] +++++++++++ ShowTapHint");
        // Hiding first cancels any running tap loop, so two loops never overlap.
        HideTapHint();
        root.transform.localPosition = Vector3.zero;
        Invoke("StartTapAction", 0.2f);
    }
    // 탭 하는 핸드 숨기기
    public void HideTapHint()
    {
        Debug.Log("[2] +++++++++++ HideTapHint");
        finger1.SetActive(false);
        finger2.SetActive(false);
        HideTouchEffect();

        CancelInvoke("StartTapAction");
        CancelInvoke("TapFingerUp");
        CancelInvoke("TapFingerDown");
    }

    //--- 드래그 관련

    private void StartDragAction()
    {
        root.transform.localPosition = pos1;
        finger1.SetActive(true);
        // With islocal, root moves in its parent's space; when the move finishes, iTween calls
        // OnGetPos2 on this object by name.
        iTween.MoveTo(root, iTween.Hash("x", pos2.x, "y", pos2.y, "time", 1f, "islocal", true, "onComplete", "OnGetPos2", "onCompleteTarget", gameObject));
    }

    private void OnGetPos2()
    {
        finger1.SetActive(false);
        finger2.SetActive(true);
        ShowTouchEffect();
        iTween.MoveTo(root, iTween.Hash("delay", 0.5f, "x", pos3.x, "y", pos3.y, "time", 1f, "islocal", true, "onComplete", "OnGetPos3", "onCompleteTarget", gameObject));
    }

    private void OnGetPos3()
    {
        // The pause before the drag loop repeats.
        hintInterval = 1f;
        finger2.SetActive(false);
        HideTouchEffect();
        Invoke("ShowDragHint", hintInterval);
    }

    //--- 탭 관련

    private void StartTapAction()
    {
        TapFingerUp();
    }

    /// <summary>
    /// The tap loop shows the finger up for 0.6 s, then down with a ripple for 1 s, repeating until
    /// HideTapHint cancels both names.
    /// </summary>
    private void TapFingerUp()
    {
        finger1.SetActive(true);
        finger2.SetActive(false);
        Invoke("TapFingerDown", 0.6f);
        HideTouchEffect();
    }

    private void TapFingerDown()
    {
        finger1.SetActive(false);
        finger2.SetActive(true);
        Invoke("TapFingerUp", 1f);
        ShowTouchEffect();
    }

    public void ShowTouchEffect()
    {
        touchCircle.transform.localScale = Vector3.zero;
        touchPoint.SetActive(true);
        touchCircle.gameObject.SetActive(true);
        // Tweens a value from 1 to 0 over 0.5 s; OnCircleUpdate turns it into a fading circle.
        iTween.ValueTo(touchCircle.gameObject, iTween.Hash("from", 1, "to", 0, "time", 0.5f, "onUpdate", "OnCircleUpdate", "onupdatetarget", gameObject));
    }

    public void HideTouchEffect()
    {
        touchPoint.SetActive(false);
        touchCircle.gameObject.SetActive(false);
        iTween.Stop(touchCircle.gameObject);
    }

    /// <summary>
    /// Alpha follows the value and scale is 2 minus the value; for example, 0.25 gives alpha 0.25
    /// and scale 1.75.
    /// </summary>
    public void OnCircleUpdate(float value)
    {
        touchCircle.color = new Color(1, 1, 1, value);
        float localScale = 2 - value;
        touchCircle.transform.localScale = Vector3.one * localScale;
    }
}
