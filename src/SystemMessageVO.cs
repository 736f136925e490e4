using UnityEngine;

/// <summary>
/// One bulletin-board entry from other/showBulletinBoard; PicTex is the picture of ImgUrl once
/// the news screen has loaded it.
/// </summary>
public class SystemMessageVO
{
    public string Title;
    public string Content;
    public string ImgUrl;
    public int Type;
    public Texture2D PicTex;
}
