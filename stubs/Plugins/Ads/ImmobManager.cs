// Stands in for the Immob (LiMei) ad SDK's ImmobManager, called by src/LiMeiAd._.iOS.cs. There is
// no ad network here: requests and displays do nothing, no ad is ever ready (0), the device id is
// empty, and no score or ad message is ever sent back.
public static class ImmobManager
{
    public static void InitializeImmob(string adUnitId, string targetObjectName, string userInfo, string adType)
    {
    }

    public static void RequestImmobView(string adType)
    {
    }

    public static void ImmobAddAdViewOntoParentView(string adType, int x, int y)
    {
    }

    public static void DisplayImmobView(string adType)
    {
    }

    public static void ImmobScoreQuery(string adUnitId, string userInfo, string adType)
    {
    }

    public static void ImmobScoreSubstract(int score, string adUnitId, string userInfo, string adType)
    {
    }

    public static string ImmobGetUDID(string adType)
    {
        return string.Empty;
    }

    public static int ImmobGetIsAdReady(string adType)
    {
        return 0;
    }
}
