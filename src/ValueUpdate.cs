/// <summary>
/// Adds stat gains chosen by item rarity to the user's per-source equipment value records, the
/// user's totals and the current stage's temporary data.
/// </summary>
public static class ValueUpdate {
	public static void UpdateWeaponValue(UserWeaponVO vo){
		int gain = 0;
		
		// Rarities outside 1 to 5 leave gain at 0, yet the updates below still run.
		switch(vo.Item.Rarity)
		{
		case 1:
			gain = 2;
			break;
			
		case 2:
			gain = 5;
			break;
			
		case 3:
			gain = 25;
			break;
			
		case 4:
			gain = 50;
			break;
			
		case 5:
			gain = 70;
			break;
		}
		
		UserEquipmentValueVO equipVO = Global.UserData.user_value.GetEquipValue(vo.use_job.Id);
		
		// AP of 0 marks a record not yet in equipment_value, so it is named and added; the first
		// rarity-3 weapon for a job starts its record at 25 AP.
		if(equipVO.ap == 0){
			//新人
			equipVO.name = vo.use_job.Name;
			equipVO.ap  = gain;
			
			Global.UserData.user_value.equipment_value.Add(equipVO);
		} else {
			equipVO.ap += gain;
		}
		
		
		Global.UserData.user_value.ap_total += gain;
		
		Global.CurrentStageInfo.tempData.ap += gain;
	}
	
	public static void UpdateAcceValue(UserWeaponVO vo){
		int gain = 0;

		switch(vo.Item.Rarity)
		{
		case 1:
			gain = 4;
			break;
			
		case 2:
			gain = 10;
			break;
			
		case 3:
			gain = 50;
			break;
			
		case 4:
			gain = 90;
			break;
			
		case 5:
			gain = 130;
			break;
		}
		
		string name = Lang.Get("inAcce");
		// All accessories share the record keyed 1000, which tracks HP instead of AP.
		UserEquipmentValueVO equipVO = Global.UserData.user_value.GetEquipValue(1000);
		
		if(equipVO.hp == 0){
			//新人
			equipVO.name = name;
			equipVO.hp  = gain;
			
			Global.UserData.user_value.equipment_value.Add(equipVO);
		} else {
			equipVO.hp += gain;
		}
		
		Global.UserData.user_value.hp_total += gain;
		
		Global.CurrentStageInfo.tempData.hp += gain;
	}
	
	public static void UpdatePrincessValue(UserWeaponVO vo){
		int gain = 0;
		
		switch(vo.Item.Rarity)
		{
		case 1:
			gain = 4;
			break;
			
		case 2:
			gain = 10;
			break;
			
		case 3:
			gain = 50;
			break;
			
		case 4:
			gain = 90;
			break;
			
		case 5:
			gain = 130;
			break;
		}
		
		string name = Lang.Get("inPrincess");
		UserEquipmentValueVO equipVO = Global.UserData.user_value.GetEquipValue(2000);
		
		// The princess record, keyed 2000, counts as new only when both AP and HP are 0; each
		// rarity adds the same gain to both.
		if(equipVO.ap == 0 && equipVO.hp == 0){
			//新人
			equipVO.name = name;
			equipVO.ap  = gain;
			equipVO.hp  = gain;
			
			Global.UserData.user_value.equipment_value.Add(equipVO);
		} else {
			equipVO.ap += gain;
			equipVO.hp += gain;
		}
		
		Global.UserData.user_value.ap_total += gain;
		
		Global.CurrentStageInfo.tempData.ap += gain;
		Global.UserData.user_value.hp_total += gain;
		Global.CurrentStageInfo.tempData.hp += gain;
	}
}
