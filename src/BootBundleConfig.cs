/*
 * Holds fixed lists of asset-bundle names to preload at boot, grouped into BundleSet values that
 * each split names into a Basic and an Extend array. Nothing here loads anything;
 * BootManager.SetBootBundleList picks one set, and StartBundlePreload passes its arrays, alone or
 * joined, to the bundle manager.
 */
using UnityEngine;

public class BootBundleConfig
{
	/// <summary>
	/// Empty set: both arrays have no entries, so preloading with it hands an empty name list to
	/// the bundle manager.
	/// </summary>
	public static BundleSet SET_DEFAULT = new BundleSet	(){ Basic = new string[]{}, Extend = new string[]{ } };

	/// <summary>
	/// Basic holds 36 names and Extend holds 51, so a PreloadType.All preload of this set requests
	/// 87 bundles, Basic names first.
	/// </summary>
	public static BundleSet SET_1 = new BundleSet {
			Basic = new string[]{
			"bundle_hero_1", //人物
			"bundle_hero_2",
			"bundle_hero_3",
			"bundle_hero_4",
			"bundle_ui_weapon_101", //装备图标
			"bundle_ui_weapon_201",
			"bundle_ui_weapon_301",
			"bundle_ui_weapon_401",
			"bundle_ui_weapon_102",
			"bundle_ui_weapon_103",
			"bundle_ui_weapon_104",
			"bundle_ui_weapon_105",
			"bundle_ui_weapon_106",
			"bundle_ui_weapon_107",
			"bundle_ui_weapon_108",
			"bundle_ui_weapon_109",
			"bundle_ui_weapon_110",
			"bundle_ui_weapon_111",
			"bundle_battle_10101", //场景粒子
			"bundle_battle_10102",
			"bundle_battle_10103",
			"bundle_bossintro_101", //boss动画
			"bundle_ui_animation_1",
			"bundle_monster_1",
			"bundle_weapon_1_1", //装备1
			"bundle_weapon_1_2",
			"bundle_weapon_1_3",
			"bundle_weapon_2_1", //装备2
			"bundle_weapon_2_2",
			"bundle_weapon_2_3",
			"bundle_weapon_3_1",//装备3
			"bundle_weapon_3_2",
			"bundle_weapon_3_3",
			"bundle_weapon_4_1",//装备4
			"bundle_weapon_4_2",
			"bundle_weapon_4_3",

		},
		Extend = new string[]{
			"bundle_hero_5", //人物模型
			"bundle_hero_6", //人物攻击动画
			"bundle_hero_7", //人物手臂、头发
			"bundle_hero_8",
			"bundle_hero_9",
			"bundle_hero_10",
			"bundle_hero_11",
			"bundle_princess_1",
			"bundle_weapon_1_4", //装备
			"bundle_weapon_1_5",
			"bundle_weapon_2_4",
			"bundle_weapon_2_5",
			"bundle_weapon_3_4",
			"bundle_weapon_3_5",
			"bundle_weapon_4_4",
			"bundle_weapon_4_5",
			"bundle_weapon_5_1",
			"bundle_weapon_5_2",
			"bundle_weapon_5_3",
			"bundle_weapon_5_4",
			"bundle_weapon_5_5",
			"bundle_weapon_6_1", //装备
			"bundle_weapon_6_2",
			"bundle_weapon_6_3",
			"bundle_weapon_6_4",
			"bundle_weapon_6_5",
			"bundle_weapon_7_1", //装备
			"bundle_weapon_7_2",
			"bundle_weapon_7_3",
			"bundle_weapon_7_4",
			"bundle_weapon_7_5",
			"bundle_weapon_8_1", //装备
			"bundle_weapon_8_2",
			"bundle_weapon_8_3",
			"bundle_weapon_8_4",
			"bundle_weapon_8_5",
			"bundle_weapon_9_1", //装备
			"bundle_weapon_9_2",
			"bundle_weapon_9_3",
			"bundle_weapon_9_4",
			"bundle_weapon_9_5",
			"bundle_weapon_10_1", //装备
			"bundle_weapon_10_2",
			"bundle_weapon_10_3",
			"bundle_weapon_10_4",
			"bundle_weapon_10_5",
			"bundle_weapon_11_1", //装备
			"bundle_weapon_11_2",
			"bundle_weapon_11_3",
			"bundle_weapon_11_4",
			"bundle_weapon_11_5"

		}
	};

	/// <summary>
	/// Reading a field copies the struct, but the two arrays inside are shared references, so
	/// changing an element through SET_1.Basic changes what every later preload sees.
	/// </summary>
	public struct BundleSet
	{
		public string[] Basic;
		public string[] Extend;
	}
		
}
