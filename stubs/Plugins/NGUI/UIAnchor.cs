// Stands in for NGUI 2.x UIAnchor: keeps its object at its side of the screen seen through uiCamera
// (the centre unless a prefab file gives the side; no offsets). Written from the callers in src/
// (src/UIElement.cs sets uiCamera on every anchor of a screen). uiCamera is [NonSerialized] only so
// that the engine stand-in does not fill it with a blank placeholder camera: unset, the anchor stays.
using UnityEngine;

public class UIAnchor : MonoBehaviour
{
    public enum Side { BottomLeft, Left, TopLeft, Top, TopRight, Right, BottomRight, Bottom, Center }

    [System.NonSerialized] public Camera uiCamera;
    public Side side = Side.Center;

    void Update()
    {
        if (uiCamera == null)
        {
            return;
        }
        float x = Screen.width * 0.5f;
        float y = Screen.height * 0.5f;
        if (side == Side.BottomLeft || side == Side.Left || side == Side.TopLeft) x = 0f;
        if (side == Side.BottomRight || side == Side.Right || side == Side.TopRight) x = Screen.width;
        if (side == Side.BottomLeft || side == Side.Bottom || side == Side.BottomRight) y = 0f;
        if (side == Side.TopLeft || side == Side.Top || side == Side.TopRight) y = Screen.height;
        // The object keeps its distance from the camera; only its place across the view changes.
        float z = uiCamera.WorldToScreenPoint(transform.position).z;
        Vector3 pos = uiCamera.ScreenToWorldPoint(new Vector3(x, y, z));
        if (pos != transform.position)
        {
            transform.position = pos;
        }
    }
}
