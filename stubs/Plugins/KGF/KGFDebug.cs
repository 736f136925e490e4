// Stands in for KGF's KGFDebug, of which the scripts name only the nested log entry type
// (src/KGFIDebug.cs, the game's interface, takes one). Nothing reads its members.
public class KGFDebug
{
    public class KGFDebugLog
    {
    }
}
