// Stands in for tk2d's tk2dTextMesh: a text mesh with text and colour, applied by Commit. Nothing
// is drawn, so Commit has no mesh to rebuild. Written from the callers in src/
// (src/UnitStateUI.cs).
using UnityEngine;

public class tk2dTextMesh : MonoBehaviour
{
    [SerializeField] string _text = "";
    [SerializeField] Color _color = Color.white;

    public string text
    {
        get { return _text; }
        set { _text = value; }
    }

    public Color color
    {
        get { return _color; }
        set { _color = value; }
    }

    public void Commit()
    {
    }
}
