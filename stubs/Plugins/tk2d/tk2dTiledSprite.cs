// Stands in for tk2d's tk2dTiledSprite: a sprite tiled over an area whose size (dimensions, in
// pixels) the scripts set (src/BlockCloud.cs). Nothing is drawn. Written from the callers in src/.
using UnityEngine;

public class tk2dTiledSprite : MonoBehaviour
{
    [SerializeField] Vector2 _dimensions = new Vector2(50f, 50f);

    public Vector2 dimensions
    {
        get { return _dimensions; }
        set { _dimensions = value; }
    }
}
