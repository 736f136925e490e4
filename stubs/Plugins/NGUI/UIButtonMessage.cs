// Stands in for NGUI 2.x UIButtonMessage: when its object is clicked it sends functionName, with
// its own object as the argument, to target (its own object when target is not set). The OnClick
// message comes from the engine stand-in's taps, as NGUI's camera sends it. Written from the
// callers in src/ (src/UIElement.cs AddButtonMessage and others). target is [NonSerialized] only so
// that the engine stand-in does not fill it with a blank placeholder on a placeholder prefab: unset,
// it means the button's own object.
using UnityEngine;

public class UIButtonMessage : MonoBehaviour
{
    [System.NonSerialized] public GameObject target;
    public string functionName;

    void OnClick()
    {
        if (!enabled || string.IsNullOrEmpty(functionName))
        {
            return;
        }
        if (target == null)
        {
            target = gameObject;
        }
        target.SendMessage(functionName, gameObject, SendMessageOptions.DontRequireReceiver);
    }
}
