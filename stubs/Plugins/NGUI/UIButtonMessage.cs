// Stands in for NGUI 2.x UIButtonMessage: when its object is clicked (or pressed / released, per
// its trigger) it sends functionName, with its own object as the argument, to target (its own
// object when target is not set), or to target and all its children with includeChildren. The
// OnClick / OnPress messages come from the engine stand-in's taps, as NGUI's camera sends them.
// Written from the callers in src/ (src/UIElement.cs AddButtonMessage and others). target is
// [NonSerialized] only so that the engine stand-in does not fill it with a blank placeholder on a
// placeholder prefab: unset, it means the button's own object.
using UnityEngine;

public class UIButtonMessage : MonoBehaviour
{
    public enum Trigger
    {
        OnClick,
        OnPress,
        OnRelease,
    }

    [System.NonSerialized] public GameObject target;
    public string functionName;
    public Trigger trigger = Trigger.OnClick;
    public bool includeChildren = false;

    void OnClick()
    {
        if (enabled && trigger == Trigger.OnClick)
        {
            Send();
        }
    }

    void OnPress(bool isPressed)
    {
        if (enabled && ((isPressed && trigger == Trigger.OnPress) || (!isPressed && trigger == Trigger.OnRelease)))
        {
            Send();
        }
    }

    void Send()
    {
        if (string.IsNullOrEmpty(functionName))
        {
            return;
        }
        if (target == null)
        {
            target = gameObject;
        }
        if (includeChildren)
        {
            Transform[] all = target.GetComponentsInChildren<Transform>();
            foreach (Transform t in all)
            {
                t.gameObject.SendMessage(functionName, gameObject, SendMessageOptions.DontRequireReceiver);
            }
        }
        else
        {
            target.SendMessage(functionName, gameObject, SendMessageOptions.DontRequireReceiver);
        }
    }
}
