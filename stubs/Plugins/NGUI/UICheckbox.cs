// Stands in for NGUI 2.x UICheckbox: a click toggles it; when its state changes it calls
// onStateChange and sends "OnActivate" with the new state to eventReceiver.
// startsChecked is the state it starts in. Written from the callers in src/
// (src/UIChooseNickName.cs, src/BattleInfoPanel.cs).
// eventReceiver is [NonSerialized] only so that the engine stand-in does not fill it with a blank
// placeholder on a placeholder prefab: unset, no message is sent.
using UnityEngine;

public class UICheckbox : MonoBehaviour
{
    public delegate void OnStateChange(bool state);

    public bool startsChecked = true;
    [System.NonSerialized] public GameObject eventReceiver;
    public OnStateChange onStateChange;

    bool mChecked = true;
    bool mStarted = false;

    public bool isChecked
    {
        get { return mStarted ? mChecked : startsChecked; }
        set
        {
            if (!mStarted)
            {
                // Before Start the value only sets the state it starts in.
                startsChecked = value;
                return;
            }
            if (mChecked == value)
            {
                return;
            }
            mChecked = value;
            if (onStateChange != null)
            {
                onStateChange(mChecked);
            }
            if (eventReceiver != null)
            {
                eventReceiver.SendMessage("OnActivate", mChecked, SendMessageOptions.DontRequireReceiver);
            }
        }
    }

    void Start()
    {
        mChecked = startsChecked;
        mStarted = true;
    }

    void OnClick()
    {
        if (enabled)
        {
            isChecked = !isChecked;
        }
    }
}
