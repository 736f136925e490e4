/*
 * Parses the boot server's JSON reply into public fields and a list of bundle descriptors, and
 * keeps config JSON text by name. Init must run first: it creates every lookup table and resets
 * each field before reading, so calling it again discards earlier bundles and stored config.
 * Bundle entries are indexed by id and by name for the two getters, while config text arrives
 * later through SaveConfigJSONByName.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using LitJson;

public class BootDataVO
{
	public string MainVserion;
	public int Code;
	public int AccessId;
	public string Message;
	public string StoreUrl;
	public string OfficialUrl;
	public bool AdWallIsOpen;
	public string ShareUrlPrefix;

	public List<BundleInfoVO> BundleInfoList;
	public List<string> ConfigNameList;

	private Dictionary<int, BundleInfoVO> bundleInfoIdLib;
	private Dictionary<string, BundleInfoVO> bundleInfoNameLib;
	private Dictionary<string, string> configLib;

	public BootDataVO ()
	{
	}

	/// <summary>
	/// True only when the object has the key and its value is not null, so an explicit JSON null is
	/// treated like an absent key.
	/// </summary>
	private static bool HasKey(JsonData data, string key)
	{
		return ((IDictionary)data).Contains(key) && data[key] != null;
	}

	public void Init(string jsonStr)
	{
		configLib = new Dictionary<string, string> ();
		BundleInfoList = new List<BundleInfoVO> ();
		bundleInfoIdLib = new Dictionary<int, BundleInfoVO> ();
		bundleInfoNameLib = new Dictionary<string, BundleInfoVO> ();

		int i,len;

		// A missing or null top-level key is tested with HasKey below; fields left absent keep the
		// default set just before each test.
		JsonData data = JReader.Get(jsonStr);

		MainVserion = string.Empty;
		if(HasKey(data, "MainVserion"))
		{
			MainVserion = data["MainVserion"].ToString();
		}

		Code = -1;
		if(HasKey(data, "Code"))
		{
			// int.TryParse writes 0 on failure, so a Code that is present but not numeric ends as
			// 0, not the -1 preset above; AccessId behaves the same way.
			int.TryParse(data["Code"].ToString(), out Code);
		}

		AccessId = -1;
		if(HasKey(data, "AccessId"))
		{
			int.TryParse(data["AccessId"].ToString(), out AccessId);
		}

		Message = string.Empty;
		if(HasKey(data, "Msg"))
		{
			Message = data["Msg"].ToString();
		}

		StoreUrl = string.Empty;
		if(HasKey(data, "StoreUrl"))
		{
			StoreUrl = data["StoreUrl"].ToString();
		}

		OfficialUrl = string.Empty;
		if(HasKey(data, "OfficialUrl"))
		{
			OfficialUrl = data["OfficialUrl"].ToString();
		}

		AdWallIsOpen = false;
		if(HasKey(data, "AdWallIsOpen"))
		{
			// Only the integer 1 turns the flag on; 0 or 2 leave it false. Because int.Parse is
			// used here, a non-integer value throws out of Init.
			AdWallIsOpen = int.Parse(data["AdWallIsOpen"].ToString()) == 1 ? true : false;
		}

		ShareUrlPrefix = string.Empty;
		if(HasKey(data, "ShareUrlPrefix"))
		{
			ShareUrlPrefix = data["ShareUrlPrefix"].ToString();
		}

		if (HasKey(data, "Bundle") && data["Bundle"].Count > 0) 
		{
			i = 0;
			len = data ["Bundle"].Count;

			for(; i < len; i ++)
			{
				JsonData bundleData = data["Bundle"][i];
				BundleInfoVO bundleInfo = new BundleInfoVO();

				if(bundleData["bundle_id"] != null)
				{
					int.TryParse(bundleData["bundle_id"].ToString(), out bundleInfo.bundleId);
				}

				if(bundleData["bundle_name"] != null)
				{
					bundleInfo.bundleName = bundleData["bundle_name"].ToString();
				}

				if(bundleData["type"] != null)
				{
					int.TryParse(bundleData["type"].ToString(), out bundleInfo.type);
				}

				if(bundleData["src"] != null)
				{
					bundleInfo.src = bundleData["src"].ToString();
				}

				if(bundleData["src2"] != null)
				{
					bundleInfo.src2 = bundleData["src2"].ToString();
				}

				if(bundleData["version"] != null)
				{
					int.TryParse(bundleData["version"].ToString(), out bundleInfo.version);
				}

				if(bundleData["priority"] != null)
				{
					// If the text fails to parse, TryParse overwrites this preset with 0, so the
					// entry gets Server rather than LocalCache. An absent priority keeps the class
					// default, LocalCache.
					int _priority = (int)BundleInfoVO.LoadPriority.LocalCache;
					int.TryParse(bundleData["priority"].ToString(), out _priority);
					bundleInfo.pirority = (BundleInfoVO.LoadPriority)_priority;
				}

				if(bundleData["permanent"] != null)
				{
					bundleInfo.permanent = 0;
					int.TryParse(bundleData["permanent"].ToString(), out bundleInfo.permanent);
				}
					
				BundleInfoList.Add(bundleInfo);
				// Duplicate ids or names overwrite earlier entries in the lookups, while
				// BundleInfoList keeps every entry in JSON order.
				bundleInfoIdLib[bundleInfo.bundleId] = bundleInfo;
				bundleInfoNameLib[bundleInfo.bundleName] = bundleInfo;
			}
		}
	}

	public BundleInfoVO GetBundleInfoById(int bundleId)
	{
		if(bundleInfoIdLib.ContainsKey(bundleId))
		{
			return bundleInfoIdLib[bundleId];
		}

		return null;
	}

	public BundleInfoVO GetBundleInfoByName(string bundleName)
	{
		if(bundleInfoNameLib.ContainsKey(bundleName))
		{
			return bundleInfoNameLib[bundleName];
		}

		return null;
	}
		
	/// <summary>
	/// Returns string.Empty, never null, for a name that was never saved.
	/// </summary>
	public string GetConfigJSONByName(string name)
	{
		if (configLib.ContainsKey (name)) 
		{
			return configLib [name];
		}

		return string.Empty;
	}

	public void SaveConfigJSONByName(string name, string json)
	{
		configLib [name] = json;
	}
}
