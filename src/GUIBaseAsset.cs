using UnityEngine;

/// <summary>
/// Base of the second UI family (main-menu, mercenary and stage-editor panels): shown and hidden by
/// activating its object, with its parts found as named children.
/// </summary>
public class GUIBaseAsset : MonoBehaviour
{
    public virtual void Show()
    {
        gameObject.SetActive(true);
    }

    public virtual void Hide()
    {
        gameObject.SetActive(false);
    }

    /// <summary>
    /// The child with that name (or path), or null.
    /// </summary>
    public Transform GetChildAsset(string name)
    {
        return transform.Find(name);
    }

    /// <summary>
    /// A tap on button sends method to receiver, with the button as argument, as NGUI's
    /// UIButtonMessage does.
    /// </summary>
    protected void BindButton(GameObject button, GameObject receiver, string method)
    {
        UIButtonMessage msg = button.GetComponent<UIButtonMessage>();
        if (msg == null)
        {
            msg = button.AddComponent<UIButtonMessage>();
        }
        msg.target = receiver;
        msg.functionName = method;
    }
}
