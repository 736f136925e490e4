/// <summary>
/// Groups two public strings with an API.ReturnDelegate in one mutable holder.
/// </summary>
public class GameAPIInfo
{
    public string mod;

    public string act;

    public API.ReturnDelegate del;
}
