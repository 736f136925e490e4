/*
 * Holds battle configuration JSON by battle id, read from an asset bundle, and turns it into a
 * CfgBattleVO on request.
 */
using UnityEngine;
using System.Collections.Generic;

public class BattleConfigLib
{
	const string LOACL_CFG_PATH = "BattleCFG/";
	
	private Dictionary<int, string> jsonStrLib;
	
	public BattleConfigLib(){}
	
	/// <summary>
	/// Every asset must be a TextAsset named battle_ followed by a whole number, with each id
	/// appearing once; for example, battle_12 gives id 12.
	/// </summary>
	public void Init (AssetBundle bundle)
	{
		jsonStrLib = new Dictionary<int, string>();
		Object[] resArray = bundle.LoadAll();
		for(int i=0, iMax=resArray.Length; i<iMax; i++)
		{
			TextAsset textAsset = resArray[i] as TextAsset;
			int battleId = int.Parse(textAsset.name.Replace("battle_", string.Empty));

			jsonStrLib.Add(battleId, textAsset.text);
		}
	}

	public CfgBattleVO GetCfgVo(int battleId)
	{
		string jsonStr = null;
		
		// With the flag set, a Resources file takes priority; if there is none, the bundle copy is
		// used.
		if(Config.useLocalBattleConfig)
		{
			TextAsset textAsset = Resources.Load(LOACL_CFG_PATH + "battle_" + battleId) as TextAsset;
			if(textAsset != null)
			{
				jsonStr = textAsset.text;
				return GameConfig.GetCfgBattleVOFromJSON(jsonStr, battleId);
			}
		}
		
		if(jsonStrLib.ContainsKey(battleId))
		{
			jsonStr = jsonStrLib[battleId];
			return GameConfig.GetCfgBattleVOFromJSON(jsonStr, battleId);
		}

		return null;
	}
}
