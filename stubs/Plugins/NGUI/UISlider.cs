// Stands in for NGUI 2.x UISlider: keeps a value from 0 to 1 (snapped to numberOfSteps when that is
// above 1) and, when the value changes, sends "OnSliderChange" with the new value to
// eventReceiver. A finger drag on it (OnDrag) moves the value by the drag's share of its length,
// fullSize.x pixels (NGUI reads it off the foreground sprite, which is art: 200 here), as NGUI's slider
// follows the finger. Nothing is drawn. Written from the callers in src/ (src/UIStuffInfoView.cs,
// src/UISellItemPop.cs handle OnSliderChange).
// eventReceiver is [NonSerialized] only so that the engine stand-in does not fill it with a blank
// placeholder on a placeholder prefab: unset, no message is sent.
using UnityEngine;

public class UISlider : MonoBehaviour
{
    [System.NonSerialized] public GameObject eventReceiver;
    public int numberOfSteps = 0;
    public Vector2 fullSize = new Vector2(200f, 20f);

    [SerializeField] float rawValue = 1f;

    public float sliderValue
    {
        get
        {
            if (numberOfSteps > 1)
            {
                return Mathf.Round(rawValue * (numberOfSteps - 1)) / (numberOfSteps - 1);
            }
            return rawValue;
        }
        set
        {
            float before = sliderValue;
            rawValue = Mathf.Clamp01(value);
            float after = sliderValue;
            if (after != before && eventReceiver != null)
            {
                eventReceiver.SendMessage("OnSliderChange", after, SendMessageOptions.DontRequireReceiver);
            }
        }
    }

    void OnDrag(Vector2 delta)
    {
        sliderValue = rawValue + delta.x / fullSize.x;
    }
}
