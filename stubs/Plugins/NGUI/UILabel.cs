// Stands in for NGUI 2.x UILabel: a text widget. It keeps its text and font; nothing is drawn
// (the engine stand-in's tree dump reads `text`). Written from the callers in src/.
using UnityEngine;

public class UILabel : UIWidget
{
    [SerializeField] UIFont mFont;
    [SerializeField] string mText = "";

    public UIFont font
    {
        get { return mFont; }
        set { mFont = value; }
    }

    public string text
    {
        get { return mText; }
        set { mText = value ?? ""; }
    }
}
