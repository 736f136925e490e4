/// <summary>
/// One row of the inbox table: the title and text of a mail type.
/// </summary>
public class InboxVO
{
    public int Type;
    public string Title;
    public string Content;
}
