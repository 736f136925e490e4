/// <summary>
/// Declares FacebookDelegate, a callback type that takes one FBResult and returns nothing.
/// </summary>
public class Facebook {
    public delegate void FacebookDelegate(FBResult result);
}
