using UnityEngine;

/// <summary>
/// An item of a scrolled list: placed under the list's node with its tap area sized to the item.
/// </summary>
public class GUIBaseScrollItem : GUIBaseAsset
{
    public int itemId;

    /// <summary>
    /// A tap on the item sends method to target with the item's object as argument.
    /// </summary>
    public void SetButtonListener(GameObject target, string method)
    {
        BindButton(gameObject, target, method);
    }

    public void InitItem(Vector2 size, Transform parent)
    {
        transform.parent = parent;
        transform.localPosition = Vector3.zero;
        transform.localScale = Vector3.one;

        BoxCollider box = GetComponent<BoxCollider>();
        if (box == null)
        {
            box = gameObject.AddComponent<BoxCollider>();
        }
        box.size = new Vector3(size.x, size.y, 1f);

        OnInitItem();
    }

    protected virtual void OnInitItem()
    {
    }
}
