// Stands in for tk2d's tk2dSprite: a 2D sprite whose colour the scripts set and read (hints in
// battle). Nothing is drawn. Written from the callers in src/.
using UnityEngine;

public class tk2dSprite : MonoBehaviour
{
    [SerializeField] Color _color = Color.white;

    public Color color
    {
        get { return _color; }
        set { _color = value; }
    }
}
