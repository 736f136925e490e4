// Stands in for NGUI 2.x UIWidget, the base of the drawn widgets (UILabel, UISprite, UITexture).
// Nothing is drawn here: a widget keeps the values the scripts set and read (colour, alpha, depth,
// pivot). Written from the callers in src/.
using UnityEngine;

public class UIWidget : MonoBehaviour
{
    public enum Pivot
    {
        Left,
        Right,
    }

    [SerializeField] Color mColor = Color.white;

    public Color color
    {
        get { return mColor; }
        set { mColor = value; }
    }

    public float alpha
    {
        get { return mColor.a; }
        set
        {
            Color c = mColor;
            c.a = value;
            mColor = c;
        }
    }

    /// <summary>
    /// Snaps the widget to whole pixels. With no art behind the widget there is no source size to
    /// take the scale from, so only the position is rounded.
    /// </summary>
    public virtual void MakePixelPerfect()
    {
        Vector3 pos = transform.localPosition;
        transform.localPosition = new Vector3(Mathf.Round(pos.x), Mathf.Round(pos.y), pos.z);
    }
}
