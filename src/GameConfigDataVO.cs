/// <summary>
/// Ticket costs and rewards of the game's balance.
/// </summary>
public static class GameConfigDataVO
{
    public const int ContinueBattleTicket = 1;
    public const int RecoveryEnergyTicket = 1;
    public const int GachaFriendTicketCost = 200;
    public const int GachaPremiumTicketCost = 5;
    public const int achSocial1Ticket = 100;
    public const int achSocial2Ticket = 100;
}
