using UnityEngine;

/// <summary>
/// A panel of the second UI family; its buttons and pop-up lists call the panel's methods by name.
/// </summary>
public class GUIBasePanel : GUIBaseAsset
{
    public void BindButtonEvent(GameObject button, string method)
    {
        BindButton(button, gameObject, method);
    }

    public void BindButtonEvent(string childName, string method)
    {
        BindButton(GetChildAsset(childName).gameObject, gameObject, method);
    }

    /// <summary>
    /// A new selection in list sends method to this panel with the selected text.
    /// </summary>
    public void BindPopListEvent(UIPopupList list, string method)
    {
        list.eventReceiver = gameObject;
        list.functionName = method;
    }
}
