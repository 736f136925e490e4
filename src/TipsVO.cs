/// <summary>
/// One row of the tips table, shown on the loading screen.
/// </summary>
public class TipsVO
{
    public int Id;
    public string Title;
    public string Content;
}
