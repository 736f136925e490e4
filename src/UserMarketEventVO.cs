using UnityEngine;


/// <summary>
/// Market event.
/// </summary>
public class UserMarketEventVO
{

    /// <summary>
    /// The event count.
    /// </summary>
    public int eventCount; 

    /// <summary>
    /// The market events.
    /// </summary>
    public MarketEventVO[] events;

    /// <summary>
    /// The big crown count.
    /// </summary>
    public BaseMarketEventVO bigCrownCount; // 1

    /// <summary>
    /// The coin monster count.
    /// </summary>
    public BaseMarketEventVO coinMonsterCount; // 2

    /// <summary>
    /// The coin monster value.
    /// </summary>
    public BaseMarketEventVO coinMonsterValue; // 3

    /// <summary>
    /// The crown value.
    /// </summary>
    public BaseMarketEventVO crownValue; // 4

    /// <summary>
    /// The battle cost.
    /// </summary>
    public BaseMarketEventVO battleCost; // 5
    
    /// <summary>
    /// The battle energy.
    /// </summary>
    public BaseMarketEventVO battleEnergy; // 6
    
    /// <summary>
    /// The boat stage big crown.
    /// </summary>
    public BaseMarketEventVO boatStageBigCrown; // 7
    
    /// <summary>
    /// The gold chest.
    /// </summary>
    public BaseMarketEventVO goldChestCount; // 8

	public BaseMarketEventVO goldChestValue; // 9
    
    /// <summary>
    /// The rn boss rate.
    /// </summary>
    public BaseMarketEventVO rnBossRate; // 10
    
    /// <summary>
    /// The rn boss gold chest count.
    /// </summary>
    public BaseMarketEventVO rnBossGoldChestCount; // 11
	
	public BaseMarketEventVO rnBossGoldChestValue; // 12
	
	public BaseMarketEventVO evolveValue; // 13
	
	public BaseMarketEventVO skillUpgradeValue; // 14

	public BaseMarketEventVO gachaSpecificItems; // 15

	public BaseMarketEventVO dailyBonusTicket; //16
	
	public BaseMarketEventVO eventGachaOpen; //17

    public BaseMarketEventVO specialEventCoinValue; //18
	
	public BaseMarketEventVO specialEventCheckValue; //19
	
	/// <summary>
	/// Initializes a new instance of the <see cref="UserMarketEventVO"/> class.
	/// </summary>
	public UserMarketEventVO()
	{
	    // Every slot starts non-null and closed, so GetValue can be called before any event data
	    // arrives and returns the source unchanged.
	    this.bigCrownCount = new BaseMarketEventVO();
	    
	    this.coinMonsterCount = new BaseMarketEventVO();
	    this.coinMonsterValue = new BaseMarketEventVO();
	    
	    this.crownValue = new BaseMarketEventVO();
	    
	    this.battleCost = new BaseMarketEventVO();
	    this.battleEnergy = new BaseMarketEventVO();
	    this.boatStageBigCrown = new BaseMarketEventVO();
	    
	    this.goldChestCount = new BaseMarketEventVO();
	    this.goldChestValue = new BaseMarketEventVO();
	    
	    this.rnBossRate = new BaseMarketEventVO();
	    this.rnBossGoldChestCount = new BaseMarketEventVO();
	    this.rnBossGoldChestValue = new BaseMarketEventVO();
	    
	    this.evolveValue = new BaseMarketEventVO();
	    this.skillUpgradeValue = new BaseMarketEventVO();

		this.gachaSpecificItems = new BaseMarketEventVO();

		this.dailyBonusTicket = new BaseMarketEventVO();
		
		this.eventGachaOpen = new BaseMarketEventVO();

		this.specialEventCoinValue = new BaseMarketEventVO();
		this.specialEventCheckValue = new BaseMarketEventVO();

	}
	
	/// <summary>
	/// Gets the target by identifier.
	/// </summary>
	/// <returns>The target by identifier.</returns>
	/// <param name="eventId">Event identifier.</param>
	public BaseMarketEventVO GetTargetById(int eventId)
	{
	    // Ids outside 1 to 19 return null, so callers must check for it.
	    BaseMarketEventVO res = null;
	    
	    // Keep these ids matched with the slot comments on the fields; a wrong mapping applies the
	    // event to another value.
	    switch(eventId)
	    {
	    case 1: res = bigCrownCount; break;

	    case 2: res = coinMonsterCount; break;
	    case 3: res = coinMonsterValue; break;

	    case 4: res = crownValue; break;

	    case 5: res = battleCost; break;
	    case 6: res = battleEnergy; break;
	    case 7: res = boatStageBigCrown; break;

	    case 8: res =goldChestCount; break;
		case 9: res = goldChestValue; break;

	    case 10: res = rnBossRate; break;
	    case 11: res = rnBossGoldChestCount; break;
		case 12: res = rnBossGoldChestValue; break;

		case 13: res = evolveValue; break;
		case 14: res = skillUpgradeValue; break;
		case 15: res = gachaSpecificItems; break;

		case 16: res = dailyBonusTicket; break;

		case 17: res = eventGachaOpen; break;
        case 18: res = specialEventCoinValue; break;
		
		case 19: res = specialEventCheckValue; break;
		
	    default: res = null; break;
	    }
	    
	    return res;
	}
	
	
	
	/// <summary>
	/// Calculate.
	/// </summary>
	public enum Calculate
	{
	    None,
	    Equal,
	    Plus,
	    Multiply
	}
	
	
	/// <summary>
	/// Base market event VO.
	/// </summary>
	public class BaseMarketEventVO
	{

	    
	    /// <summary>
	    /// The open.
	    /// </summary>
	    public bool isOpen;
	    
	    /// <summary>
	    /// The calculate.
	    /// </summary>
	    public Calculate calculate;
	    
	    /// <summary>
	    /// The offset.
	    /// </summary>
	    public float offset;
	    
	    /// <summary>
	    /// The limit date.
	    /// </summary>
	    public int limitTime;
	    
	    /// <summary>
	    /// The record time.
	    /// </summary>
	    public float recordTime;

	    
	    /// <summary>
	    /// Initializes a new instance of the <see cref="UserMarketEventVO+BaseMarketEventVO"/> class.
	    /// </summary>
	    public BaseMarketEventVO()
	    {

	    }
	    
	    /// <summary>
	    /// Gets the value.
	    /// </summary>
	    /// <returns>The value.</returns>
	    /// <param name="source">Source.</param>
	    public int GetValue(int source)
	    {
	        // The int is returned unchanged when closed, or when calculate is None.
	        int res = Mathf.CeilToInt(source);
	        
	        if(isOpen)
	        {
				switch(this.calculate)
	            {
				// Equal replaces the source, for example offset 2.3 gives 3 whatever the source.
				case Calculate.Equal: res = Mathf.CeilToInt(this.offset); break;
				// Rounded up after adding, for example source 10 with offset 0.5 gives 11.
				case Calculate.Plus: res =  Mathf.CeilToInt(source + this.offset); break;
				// Rounded up after multiplying, for example source 10 with offset 1.25 gives 13
				// (12.5 rounded up).
				case Calculate.Multiply: res = Mathf.CeilToInt(source * this.offset); break;
	            }
	        }
	        
	        return res;
	    }
	    
	    /// <summary>
	    /// Gets the value.
	    /// </summary>
	    /// <returns>The value.</returns>
	    /// <param name="source">Source.</param>
	    public float GetValue(float source)
	    {
	        float res = source;
	        
	        if(isOpen)
	        {
				switch(this.calculate)
	            {
				case Calculate.Equal: res = this.offset; break;
				case Calculate.Plus: res = source + this.offset; break;
				case Calculate.Multiply: res = source * this.offset; break;
	            }
	        }
	        
	        return res;
	    }
	}
}
