// Stands in for NGUI 2.x UIInput: a text field. It keeps its text; it is selected by a click, and one
// field holds the selection (as NGUI's selected object): selecting one unselects the other; while
// selected it takes the typed characters from Input and, on the Return key, calls onSubmit with its
// text, with UIInput.current pointing at it during the call.
// Written from the callers in src/ (the stage editor panels, src/BattleInfoPanel.cs).
using UnityEngine;

public class UIInput : MonoBehaviour
{
    public delegate void OnSubmit(string inputString);

    public static UIInput current;

    public OnSubmit onSubmit;

    [SerializeField] string mText = "";
    static UIInput mSelection;

    public string text
    {
        get { return mText; }
        set { mText = value ?? ""; }
    }

    public bool selected
    {
        get { return mSelection == this; }
        set { if (value) mSelection = this; else if (mSelection == this) mSelection = null; }
    }

    void OnClick()
    {
        selected = true;
    }

    void Update()
    {
        if (!selected)
        {
            return;
        }
        string typed = Input.inputString;
        if (!string.IsNullOrEmpty(typed))
        {
            foreach (char c in typed)
            {
                if (c == '\b')
                {
                    if (mText.Length > 0)
                    {
                        mText = mText.Substring(0, mText.Length - 1);
                    }
                }
                else if (c != '\n' && c != '\r')
                {
                    mText += c;
                }
            }
        }
        if (Input.GetKeyDown(KeyCode.Return))
        {
            Submit();
        }
    }

    void Submit()
    {
        if (onSubmit == null)
        {
            return;
        }
        current = this;
        onSubmit(mText);
        current = null;
    }
}
