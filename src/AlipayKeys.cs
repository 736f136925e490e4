/// <summary>
/// Holds the static Alipay credential strings; SERVER alone is writable, so it can be replaced
/// before AlipayManager.Init reads it.
/// </summary>
public class AlipayKeys
{
    public const string PARTNER = "YOUR_ALIPAY_PARTNER_ID";
    public const string SELLER = "YOUR_ALIPAY_PARTNER_ID";
    public const string PRIVATE = "YOUR_ALIPAY_PRIVATE_KEY";
    public const string PUBLIC = "YOUR_ALIPAY_PUBLIC_KEY";

    public static string SERVER = "http://pay.game.example/callback.php";
}
