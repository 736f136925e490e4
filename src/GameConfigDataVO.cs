/// <summary>
/// Fixed ticket prices and rewards of the game rules.
/// </summary>
public static class GameConfigDataVO
{
    /// <summary>Premium tickets to continue a lost battle.</summary>
    public const int ContinueBattleTicket = 1;
    /// <summary>Premium tickets to refill the energy.</summary>
    public const int RecoveryEnergyTicket = 1;
    /// <summary>Common (friend) tickets for one friend gacha draw.</summary>
    public const int GachaFriendTicketCost = 10;
    /// <summary>Premium tickets for one premium gacha draw.</summary>
    public const int GachaPremiumTicketCost = 5;
    /// <summary>Common tickets for sharing an achievement on the first and second social platform.</summary>
    public const int achSocial1Ticket = 10;
    public const int achSocial2Ticket = 10;
}
