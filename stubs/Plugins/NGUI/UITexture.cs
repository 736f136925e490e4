// Stands in for NGUI 2.x UITexture: a widget showing a whole texture. It keeps the texture;
// nothing is drawn. Written from the callers in src/.
using UnityEngine;

public class UITexture : UIWidget
{
    [SerializeField] Texture mTexture;

    public Texture mainTexture
    {
        get { return mTexture; }
        set { mTexture = value; }
    }
}
