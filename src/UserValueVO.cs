/*
 * Holds a user's aggregate attack and hit-point values plus a list of per-job equipment bonuses,
 * which GetEquipValue searches by job.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

public class UserValueVO {
    public int ap_total;
    public int ap_for_battle;
    public int hp_total;
    public int hp_for_battle;
    public int ap_equiped;
    public int hp_equiped;
    public int ap_level;
    public int hp_level;
    public List<UserEquipmentValueVO> equipment_value;
    
    public UserValueVO() {
        this.equipment_value = new List<UserEquipmentValueVO>();
    }

    public UserEquipmentValueVO GetEquipValue(int job)
    {
        UserEquipmentValueVO _res = null;
       
		var res = equipment_value.Where(i=>i.job == job);

        // When several entries share the job, the first one wins. With no match it builds a new
        // entry with ap and hp at 0 and the job's display name. That entry is not added to the
        // list, so each miss creates another.
        if(res.Count()>0)
        {
            _res = res.First();
        }
        else
        {
            _res = new UserEquipmentValueVO();
            _res.job = job;
            _res.name = GameConfig.GetItemTypeByJob(_res.job).DisplayName;
        }
        return _res;
    }

}

public class UserEquipmentValueVO
{
    public int job;
    public string name;
    public int ap;
    public int hp;

}
