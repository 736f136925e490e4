// Stands in for NGUI 2.x UIPanel: the component that groups widgets, clips them to a window and
// fades them together. Nothing is drawn: it keeps its clip window (centre x, y and size z, w, in
// the panel's local units) and its alpha. Written from the callers in src/.
using UnityEngine;

public class UIPanel : MonoBehaviour
{
    public Vector4 clipRange = Vector4.zero;

    [SerializeField] float mAlpha = 1f;

    public float alpha
    {
        get { return mAlpha; }
        set { mAlpha = Mathf.Clamp01(value); }
    }
}
