// Stands in for NGUI 2.x UIAnchor: keeps its object at the centre of the screen seen through
// uiCamera (no anchor here is given a side or an offset). Written from the callers in src/
// (src/UIElement.cs sets uiCamera on every anchor of a screen). uiCamera is [NonSerialized] only so
// that the engine stand-in does not fill it with a blank placeholder camera: unset, the anchor stays.
using UnityEngine;

public class UIAnchor : MonoBehaviour
{
    [System.NonSerialized] public Camera uiCamera;

    void Update()
    {
        if (uiCamera == null)
        {
            return;
        }
        float x = Screen.width * 0.5f;
        float y = Screen.height * 0.5f;
        // The object keeps its distance from the camera; only its place across the view changes.
        float z = uiCamera.WorldToScreenPoint(transform.position).z;
        Vector3 pos = uiCamera.ScreenToWorldPoint(new Vector3(x, y, z));
        if (pos != transform.position)
        {
            transform.position = pos;
        }
    }
}
