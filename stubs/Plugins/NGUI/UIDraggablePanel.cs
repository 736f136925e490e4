// Stands in for NGUI 2.x UIDraggablePanel: a clipped panel whose contents are dragged. A drag on
// its contents (UIDragPanelContents) moves the panel by the drag times scale (a zero axis does not
// move; src/UIColWeaponView.cs locks axes this way) and shifts the UIPanel's clip window back by
// the same amount, so the window stays put while the contents scroll; when the press ends, the
// UICenterOnChild components under it recentre. Written from the callers in src/.
using UnityEngine;

public class UIDraggablePanel : MonoBehaviour
{
    public Vector3 scale = Vector3.one;

    public void Drag(Vector2 delta)
    {
        if (!enabled)
        {
            return;
        }
        Vector3 offset = Vector3.Scale(new Vector3(delta.x, delta.y, 0f), scale);
        if (offset == Vector3.zero)
        {
            return;
        }
        transform.localPosition += offset;
        UIPanel panel = NGUIFind.On<UIPanel>(gameObject);
        if (panel != null)
        {
            Vector4 clip = panel.clipRange;
            panel.clipRange = new Vector4(clip.x - offset.x, clip.y - offset.y, clip.z, clip.w);
        }
    }

    public void Press(bool pressed)
    {
        if (pressed)
        {
            return;
        }
        foreach (UICenterOnChild center in gameObject.GetComponentsInChildren<UICenterOnChild>())
        {
            if (center.enabled)
            {
                center.Recenter();
            }
        }
    }
}
