using System;

/// <summary>
/// One shop product from other/showShopInfo. Price is the price text; expiryTime ends the
/// product's bonus offer.
/// </summary>
public class ShopVO
{
    public string ProductId;
    public string Price;
    public int TicketCount;
    public int BonusId;
    public int TicketBonusCount;
    public int BonusType;
    public int BonusLeftTime;
    public DateTime expiryTime;
}
