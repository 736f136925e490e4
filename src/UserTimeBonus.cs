using UnityEngine;
using System;
/// <summary>
/// Running clock bonus and its expiry.
/// </summary>
public class UserTimeBonus 
{

    public int runTimeBonus;
    public string completeTimeBonus = string.Empty;
    // The time expiry bonus
    public DateTime expiryTime = DateTime.Now;
   
    //Get clock bonus
    public TimeBonusVO currentBonus
    {
        get
        {
            return GameConfig.GetTimeBonusByClockId(this.runTimeBonus);
        }
    }
	
	/// <summary>
	/// Gets the left time.
	/// </summary>
	/// <value>The left time.</value>
	public int leftTIme
	{
		get
		{
			// Past expiry gives 0, never a negative count.
			if(expiryTime > DateTime.Now)
			{
				 // Whole seconds; Convert.ToInt32 rounds the fraction.
				 return Convert.ToInt32((expiryTime - DateTime.Now).TotalSeconds);
			}
			return 0;
		}
	}
}
