// Stands in for NGUI 2.x UISprite: a widget showing one sprite of an atlas by name. It keeps the
// atlas and sprite name; nothing is drawn. Written from the callers in src/.
using UnityEngine;

public class UISprite : UIWidget
{
    [SerializeField] UIAtlas mAtlas;
    [SerializeField] string mSpriteName = "";

    public UIAtlas atlas
    {
        get { return mAtlas; }
        set { mAtlas = value; }
    }

    public string spriteName
    {
        get { return mSpriteName; }
        set { mSpriteName = value; }
    }
}
