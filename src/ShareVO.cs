/// <summary>
/// One row of the share table: a share text and picture for a share type and value.
/// </summary>
public class ShareVO
{
    public int ShareId;
    public int ShareType;
    public string Value1;
    public string Content;
    public string PicUrl;
}
