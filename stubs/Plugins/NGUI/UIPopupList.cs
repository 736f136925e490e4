// Stands in for NGUI 2.x UIPopupList: a list of choices with one selected. Setting a different
// selection sends functionName ("OnSelectionChange") with the chosen text to eventReceiver. No
// menu is drawn. Written from the callers in src/ (the stage editor's start panel).
// eventReceiver is [NonSerialized] only so that the engine stand-in does not fill it with a blank
// placeholder on a placeholder prefab: unset, no message is sent.
using System.Collections.Generic;
using UnityEngine;

public class UIPopupList : MonoBehaviour
{
    public List<string> items = new List<string>();
    [System.NonSerialized] public GameObject eventReceiver;
    public string functionName = "OnSelectionChange";

    [SerializeField] string mSelectedItem;

    public string selection
    {
        get { return mSelectedItem; }
        set
        {
            if (mSelectedItem == value)
            {
                return;
            }
            mSelectedItem = value;
            if (eventReceiver != null && !string.IsNullOrEmpty(functionName))
            {
                eventReceiver.SendMessage(functionName, mSelectedItem, SendMessageOptions.DontRequireReceiver);
            }
        }
    }
}
