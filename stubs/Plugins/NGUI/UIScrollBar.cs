// Stands in for NGUI 2.x UIScrollBar: keeps the size of its bar (0 to 1) and its foreground
// sprite. Nothing is drawn. Written from the callers in src/ (the mission panels use it as a
// progress bar).
using UnityEngine;

public class UIScrollBar : MonoBehaviour
{
    public UISprite foreground;

    [SerializeField] float mSize = 1f;

    public float barSize
    {
        get { return mSize; }
        set { mSize = Mathf.Clamp01(value); }
    }
}
