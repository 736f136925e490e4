/// <summary>
/// One row of the help table. order and ui_order are the row's place within its run of equal
/// HelpType and UiType, counted from 1 by the loader.
/// </summary>
public class HelpVO
{
    public int HelpId;
    public int HelpType;
    public int UiType;
    public int PicId;
    public string Title;
    public string Message;
    public int order;
    public int ui_order;
}
