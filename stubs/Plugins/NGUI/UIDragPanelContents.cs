// Stands in for NGUI 2.x UIDragPanelContents: put on an item inside a UIDraggablePanel, it passes
// the drags and presses it receives (NGUI's OnDrag / OnPress messages) to the nearest draggable
// panel above it. Written from the callers in src/ (src/AreaController.cs, src/UIFollowerDrag.cs
// add it).
using UnityEngine;

public class UIDragPanelContents : MonoBehaviour
{
    UIDraggablePanel mPanel;

    UIDraggablePanel Panel()
    {
        if (mPanel == null)
        {
            mPanel = NGUIFind.InParents<UIDraggablePanel>(transform);
        }
        return mPanel;
    }

    void OnDrag(Vector2 delta)
    {
        if (enabled && Panel() != null)
        {
            mPanel.Drag(delta);
        }
    }

    void OnPress(bool pressed)
    {
        if (enabled && Panel() != null)
        {
            mPanel.Press(pressed);
        }
    }
}
