/*
 * Wraps one owned item and derives level-dependent values from its ItemVO. Item is fetched by
 * item_id once and cached, falling back to an empty ItemVO so the getter never returns null. Each
 * level-based property maps item_level to a numbered column, and unmatched levels give 0.
 */
using UnityEngine;

public class UserWeaponVO
{
	private ItemVO weaponVO;
	public int item_id;
	public int item_level;
        public int item_count;
	public int item_exp;
        public int item_point;
	public int max_flg;
    	public int pre_exp;
	
	public UserWeaponVO()
	{
		
	}

	public ItemVO Item
	{
		get
		{
			// Setting Item to null makes the next read fetch again by item_id.
			if(this.weaponVO == null)
			{
				this.weaponVO = GameConfig.GetItemById(this.item_id);
				if(this.weaponVO == null)
				{
					this.weaponVO = new ItemVO();
				}
			}
			return this.weaponVO;
		}
		set
		{
			this.weaponVO = value;
		}
	}

    //is effect display
	public int effect
	{
		get
		{
			int ret = 0;
			switch(this.item_level)
			{
			case 0: ret = this.Item.Effect; break;
			case 1: ret = this.Item.Effect1; break;
			case 2: ret = this.Item.Effect2; break;
			case 3: ret = this.Item.Effect3; break;
			case 4: ret = this.Item.Effect4; break;
			case 5: ret = this.Item.Effect5; break;
			}
			return ret;
		}
	}

    //before effect display
	public int last_effect
	{
		get
		{
			int ret = 0;
			switch(this.item_level)
			{
			// Levels 0 and 1 both give the base Effect; from level 2 it is the column one below,
			// e.g. level 3 gives Effect2.
			case 0: ret = this.Item.Effect; break;
			case 1: ret = this.Item.Effect; break;
			case 2: ret = this.Item.Effect1; break;
			case 3: ret = this.Item.Effect2; break;
			case 4: ret = this.Item.Effect3; break;
			case 5: ret = this.Item.Effect4; break;
			}
			return ret;
		}
	}
	
    //exp until level up
	public int need_exp
	{
		get
		{
			int ret = 0;
			switch(this.item_level)
			{
			case 0: ret = this.Item.Exp; break;
			case 1: ret = this.Item.Exp1; break;
			case 2: ret = this.Item.Exp2; break;
			case 3: ret = this.Item.Exp3; break;
			case 4: ret = this.Item.Exp4; break;
			case 5: ret = this.Item.Exp5; break;
			}
			return ret;
		}
	}

    //before exp until level up
	public int last_need_exp
	{
		get
		{
			int ret = 0;
			switch(this.item_level)
			{
			// Mirrors last_effect for experience: level 1 reads Exp and level 4 reads Exp3.
			case 0: ret = this.Item.Exp; break;
			case 1: ret = this.Item.Exp; break;
			case 2: ret = this.Item.Exp1; break;
			case 3: ret = this.Item.Exp2; break;
			case 4: ret = this.Item.Exp3; break;
			case 5: ret = this.Item.Exp4; break;
			}
			return ret;
		}
	}

    //evolve base cost
	public int current_evolve_cost
	{
		get
		{
			int ret = 0;
			// Offset by one: level 0 reads EvolveCost1 and level 4 reads EvolveCost5; level 5 and
			// above give 0.
			switch(this.item_level)
			{
			case 0: ret = this.Item.EvolveCost1; break;
			case 1: ret = this.Item.EvolveCost2; break;
			case 2: ret = this.Item.EvolveCost3; break;
			case 3: ret = this.Item.EvolveCost4; break;
			case 4: ret = this.Item.EvolveCost5; break;
			}
			return ret;
		}
	}

	public int current_evolve_pt
	{
		get
		{
			int ret = 0;
			switch(this.item_level)
			{
			case 0: ret = this.Item.EvolvePoint1; break;
			case 1: ret = this.Item.EvolvePoint2; break;
			case 2: ret = this.Item.EvolvePoint3; break;
			case 3: ret = this.Item.EvolvePoint4; break;
			case 4: ret = this.Item.EvolvePoint5; break;
			}
			return ret;
		}
	}

	public string whole_name
	{
		get
		{
			// Level 0 shows the bare name; level 2 appends " +2".
			if(this.item_level>0)
			{
				return this.Item.Name + " +" + this.item_level;
			}
			return this.Item.Name;
		}
	}

	public string whole_level
	{
		get
		{
			if(this.item_level>0)
			{
				return "+" + this.item_level;
			}
			return string.Empty;
		}
	}

    public JobVO use_job
    {
        get
        {
            // Takes the third digit of item_id as the job id, e.g. item_id 12345 gives job 3; an
            // id with fewer than three digits makes Substring throw.
            return GameConfig.GetJobById(int.Parse(this.item_id.ToString().Substring(2,1)));
        }
    }
}
