// Stands in for NGUI 2.x UIPopupList: a list of choices with one selected. Setting a different
// selection sends functionName ("OnSelectionChange") with the chosen text to eventReceiver. A tap
// opens the choices as NGUI does, nothing drawn: a "Drop-down List" child holding one object a choice,
// named by its text; a tap on a choice selects it and closes the list. Written from the callers in
// src/ (the stage editor's start panel).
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
    GameObject mChild;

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

    void OnClick()
    {
        if (mChild != null)
        {
            Destroy(mChild);
            return;
        }
        mChild = new GameObject("Drop-down List");
        mChild.transform.parent = transform;
        foreach (string item in items)
        {
            GameObject choice = new GameObject(item);
            choice.transform.parent = mChild.transform;
            choice.AddComponent<UILabel>().text = item;
            choice.AddComponent<Choice>().list = this;
        }
    }

    // A choice of the open list.
    class Choice : MonoBehaviour
    {
        public UIPopupList list;

        void OnClick()
        {
            list.selection = gameObject.name;
            Destroy(list.mChild);
        }
    }
}
