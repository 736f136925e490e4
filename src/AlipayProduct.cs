/// <summary>
/// Order data for one payment; payInfo joins it as orderId#price#subject#body, with price formatted
/// to two decimals, e.g. 0.5f becomes "0.50".
/// </summary>
public class AlipayProduct
{
    public string orderId;
    public float price;
    public string subject;
    public string body;

    public string payInfo {
        get {
            string info = string.Empty;
            info += orderId + AlipayManager.DELIMITER;
            info += price.ToString ("F2") + AlipayManager.DELIMITER;
            info += subject + AlipayManager.DELIMITER;
            info += body;
            return info;
        }
    }
}
