// Stands in for NGUI 2.x UICenterOnChild: put on the object holding a draggable panel's items (a
// grid), it moves the panel so that the item nearest the centre of the clip window sits at the
// centre, on the axes the panel may be dragged along. It recentres when enabled and when a drag
// on the panel ends. Written from the callers in src/ (they switch it off while dragging and on
// again after).
using UnityEngine;

public class UICenterOnChild : MonoBehaviour
{
    GameObject mCenteredObject;

    void OnEnable()
    {
        Recenter();
    }

    public void Recenter()
    {
        UIDraggablePanel drag = NGUIFind.InParents<UIDraggablePanel>(transform);
        if (drag == null)
        {
            return;
        }
        UIPanel panel = NGUIFind.On<UIPanel>(drag.gameObject);
        Vector3 centre = panel != null ? new Vector3(panel.clipRange.x, panel.clipRange.y, 0f) : Vector3.zero;

        // Item positions in the panel's own space (the items are laid out without rotation).
        Transform best = null;
        Vector3 bestPos = Vector3.zero;
        float bestDistance = float.MaxValue;
        for (int i = 0; i < transform.childCount; ++i)
        {
            Transform child = transform.GetChild(i);
            if (!child.gameObject.activeSelf)
            {
                continue;
            }
            Vector3 pos = ToPanelSpace(child, drag.transform);
            pos.z = 0f;
            float distance = (pos - centre).sqrMagnitude;
            if (distance < bestDistance)
            {
                bestDistance = distance;
                best = child;
                bestPos = pos;
            }
        }
        if (best == null)
        {
            return;
        }
        mCenteredObject = best.gameObject;

        Vector3 offset = bestPos - centre;
        offset = new Vector3(drag.scale.x != 0f ? offset.x : 0f, drag.scale.y != 0f ? offset.y : 0f, 0f);
        drag.transform.localPosition -= offset;
        if (panel != null)
        {
            Vector4 clip = panel.clipRange;
            panel.clipRange = new Vector4(clip.x + offset.x, clip.y + offset.y, clip.z, clip.w);
        }
    }

    static Vector3 ToPanelSpace(Transform t, Transform panel)
    {
        Vector3 pos = t.localPosition;
        for (Transform p = t.parent; p != null && p != panel; p = p.parent)
        {
            pos = p.localPosition + Vector3.Scale(pos, p.localScale);
        }
        return pos;
    }
}
