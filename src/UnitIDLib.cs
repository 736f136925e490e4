/*
 * Integer unit IDs in three ranges: heroes 1001 to 1011, followers 2001 to 2011, and monsters 3001
 * to 3153. Each follower ID is its hero's ID plus 1000, so SWORDMAN_HERO 1001 pairs with
 * SWORDMAN_FOLLOWER 2001. The 153 monster IDs fill 3001 to 3153 with no gap and no repeat, but
 * their declaration order is not numeric order: chest, lizard and elephant are declared after
 * bigmouth yet hold 3109 to 3117. The first unused value above the monster range is 3154.
 */
using UnityEngine;

public static class UnitIDLib {
	//Heroes and followers
	public const int SWORDMAN_HERO = 1001;
	/// <summary>
	/// 2001 = 1001 + 1000; every hero and follower pair below keeps the same offset of 1000.
	/// </summary>
	public const int SWORDMAN_FOLLOWER = 2001;
	/// <summary>
	/// Archer is the second class in both ranges: 1002 and 2002.
	/// </summary>
	public const int ARCHER_HERO = 1002;
	public const int ARCHER_FOLLOWER = 2002;
	public const int LANCER_HERO = 1003;
	public const int LANCER_FOLLOWER = 2003;
	public const int WIZERD_HERO = 1004;
	public const int WIZERD_FOLLOWER = 2004;
	public const int SAMURAI_HERO = 1005;
	public const int SAMURAI_FOLLOWER = 2005;
	public const int COWBOY_HERO = 1006;
	public const int COWBOY_FOLLOWER = 2006;
	public const int RIPPER_HERO = 1007;
	public const int RIPPER_FOLLOWER = 2007;
	public const int BOXER_HERO = 1008;
	public const int BOXER_FOLLOWER = 2008;
	public const int SNIPER_HERO = 1009;
	public const int SNIPER_FOLLOWER = 2009;
	public const int PRIEST_HERO = 1010;
	public const int PRIEST_FOLLOWER = 2010;
	/// <summary>
	/// Ninja, at 1011 and 2011, has the highest hero ID and the highest follower ID.
	/// </summary>
	public const int NINJA_HERO = 1011;
	public const int NINJA_FOLLOWER = 2011;

	//Monsters
	public const int MON_POTATO_1 = 3001;
	/// <summary>
	/// Monster species take consecutive blocks numbered by suffix; potato _1 to _6 is 3001 to 3006,
	/// so bee starts at 3007.
	/// </summary>
	public const int MON_POTATO_2 = 3002;
	public const int MON_POTATO_3 = 3003;
	public const int MON_POTATO_4 = 3004;
	public const int MON_POTATO_5 = 3005;
	public const int MON_POTATO_6 = 3006;
	public const int MON_BEE_1 = 3007;
	public const int MON_BEE_2 = 3008;
	public const int MON_BEE_3 = 3009;
	public const int MON_BEE_4 = 3010;
	public const int MON_BEE_5 = 3011;
	public const int MON_BEE_6 = 3012;
	/// <summary>
	/// FLOWER holds 3013 to 3018, directly after BEE's 3007 to 3012.
	/// </summary>
	public const int MON_FLOWER_1 = 3013;
	public const int MON_FLOWER_2 = 3014;
	public const int MON_FLOWER_3 = 3015;
	public const int MON_FLOWER_4 = 3016;
	public const int MON_FLOWER_5 = 3017;
	public const int MON_FLOWER_6 = 3018;
	public const int MON_OWL_1 = 3019;
	public const int MON_OWL_2 = 3020;
	public const int MON_OWL_3 = 3021;
	public const int MON_OWL_4 = 3022;
	public const int MON_OWL_5 = 3023;
	public const int MON_OWL_6 = 3024;
	/// <summary>
	/// TREX has only suffixes _1 to _3, which are 3025 to 3027, so crab begins at 3028.
	/// </summary>
	public const int MON_TREX_1 = 3025;
	public const int MON_TREX_2 = 3026;
	public const int MON_TREX_3 = 3027;
	public const int MON_CRAB_1 = 3028;
	public const int MON_CRAB_2 = 3029;
	public const int MON_CRAB_3 = 3030;
	public const int MON_CRAB_4 = 3031;
	public const int MON_CRAB_5 = 3032;
	public const int MON_CRAB_6 = 3033;
	/// <summary>
	/// A six-member species spans six IDs; squid holds 3034 to 3039.
	/// </summary>
	public const int MON_SQUID_1 = 3034;
	public const int MON_SQUID_2 = 3035;
	public const int MON_SQUID_3 = 3036;
	public const int MON_SQUID_4 = 3037;
	public const int MON_SQUID_5 = 3038;
	public const int MON_SQUID_6 = 3039;
	public const int MON_BLOWFISH_1 = 3040;
	public const int MON_BLOWFISH_2 = 3041;
	public const int MON_BLOWFISH_3 = 3042;
	public const int MON_BLOWFISH_4 = 3043;
	public const int MON_BLOWFISH_5 = 3044;
	public const int MON_BLOWFISH_6 = 3045;
	public const int MON_CLAM_1 = 3046;
	public const int MON_CLAM_2 = 3047;
	public const int MON_CLAM_3 = 3048;
	public const int MON_CLAM_4 = 3049;
	public const int MON_CLAM_5 = 3050;
	public const int MON_CLAM_6 = 3051;
	/// <summary>
	/// MONKFISH is another three-member block, holding 3052 to 3054.
	/// </summary>
	public const int MON_MONKFISH_1 = 3052;
	public const int MON_MONKFISH_2 = 3053;
	public const int MON_MONKFISH_3 = 3054;
	public const int MON_PIG_1 = 3055;
	public const int MON_PIG_2 = 3056;
	public const int MON_PIG_3 = 3057;
	public const int MON_PIG_4 = 3058;
	public const int MON_PIG_5 = 3059;
	public const int MON_PIG_6 = 3060;
	public const int MON_EYEBALL_1 = 3061;
	public const int MON_EYEBALL_2 = 3062;
	public const int MON_EYEBALL_3 = 3063;
	public const int MON_EYEBALL_4 = 3064;
	public const int MON_EYEBALL_5 = 3065;
	public const int MON_EYEBALL_6 = 3066;
	public const int MON_GHOST_1 = 3067;
	public const int MON_GHOST_2 = 3068;
	public const int MON_GHOST_3 = 3069;
	public const int MON_GHOST_4 = 3070;
	public const int MON_GHOST_5 = 3071;
	public const int MON_GHOST_6 = 3072;
	public const int MON_MOLE_1 = 3073;
	public const int MON_MOLE_2 = 3074;
	public const int MON_MOLE_3 = 3075;
	public const int MON_MOLE_4 = 3076;
	public const int MON_MOLE_5 = 3077;
	public const int MON_MOLE_6 = 3078;
	/// <summary>
	/// CACTUS holds three IDs, 3079 to 3081.
	/// </summary>
	public const int MON_CACTUS_1 = 3079;
	public const int MON_CACTUS_2 = 3080;
	public const int MON_CACTUS_3 = 3081;
	/// <summary>
	/// SEAL begins at 3082, directly after CACTUS_3.
	/// </summary>
	public const int MON_SEAL_1 = 3082;
	public const int MON_SEAL_2 = 3083;
	public const int MON_SEAL_3 = 3084;
	public const int MON_SEAL_4 = 3085;
	public const int MON_SEAL_5 = 3086;
	public const int MON_SEAL_6 = 3087;
	public const int MON_BIGFOOT_1 = 3088;
	public const int MON_BIGFOOT_2 = 3089;
	public const int MON_BIGFOOT_3 = 3090;
	public const int MON_BIGFOOT_4 = 3091;
	public const int MON_BIGFOOT_5 = 3092;
	public const int MON_BIGFOOT_6 = 3093;
	public const int MON_JELLYFISH_1 = 3094;
	public const int MON_JELLYFISH_2 = 3095;
	public const int MON_JELLYFISH_3 = 3096;
	public const int MON_JELLYFISH_4 = 3097;
	public const int MON_JELLYFISH_5 = 3098;
	public const int MON_JELLYFISH_6 = 3099;
	/// <summary>
	/// PENGUIN ends at 3105, which leaves BEAR three IDs up to 3108.
	/// </summary>
	public const int MON_PENGUIN_1 = 3100;
	public const int MON_PENGUIN_2 = 3101;
	public const int MON_PENGUIN_3 = 3102;
	public const int MON_PENGUIN_4 = 3103;
	public const int MON_PENGUIN_5 = 3104;
	public const int MON_PENGUIN_6 = 3105;
	/// <summary>
	/// BEAR stops at 3108; IDs 3109 to 3117 are declared further down.
	/// </summary>
	public const int MON_BEAR_1 = 3106;
	public const int MON_BEAR_2 = 3107;
	public const int MON_BEAR_3 = 3108;
	/// <summary>
	/// MUSHROOM starts at 3118; the nine IDs from 3109 to 3117 belong to chest, lizard and elephant
	/// below.
	/// </summary>
	public const int MON_MUSHROOM_1 = 3118;
	public const int MON_MUSHROOM_2 = 3119;
	public const int MON_MUSHROOM_3 = 3120;
	public const int MON_MUSHROOM_4 = 3121;
	public const int MON_MUSHROOM_5 = 3122;
	public const int MON_MUSHROOM_6 = 3123;
	public const int MON_CLOUD_1 = 3124;
	public const int MON_CLOUD_2 = 3125;
	public const int MON_CLOUD_3 = 3126;
	public const int MON_CLOUD_4 = 3127;
	public const int MON_CLOUD_5 = 3128;
	public const int MON_CLOUD_6 = 3129;
	public const int MON_RABBIT_1 = 3130;
	public const int MON_RABBIT_2 = 3131;
	public const int MON_RABBIT_3 = 3132;
	public const int MON_RABBIT_4 = 3133;
	public const int MON_RABBIT_5 = 3134;
	public const int MON_RABBIT_6 = 3135;
	public const int MON_BALLOON_1 = 3136;
	public const int MON_BALLOON_2 = 3137;
	public const int MON_BALLOON_3 = 3138;
	public const int MON_BALLOON_4 = 3139;
	public const int MON_BALLOON_5 = 3140;
	public const int MON_BALLOON_6 = 3141;
	/// <summary>
	/// BIGMOUTH, at 3142 to 3144, is the last block of the run that starts at 3118 before the list
	/// drops back to 3109.
	/// </summary>
	public const int MON_BIGMOUTH_1 = 3142;
	public const int MON_BIGMOUTH_2 = 3143;
	public const int MON_BIGMOUTH_3 = 3144;
	/// <summary>
	/// CHEST returns to 3109, which numerically follows BEAR_3.
	/// </summary>
	public const int MON_CHEST_1 = 3109;
	public const int MON_CHEST_2 = 3110;
	public const int MON_CHEST_3 = 3111;
	/// <summary>
	/// LIZARD continues at 3112 and ELEPHANT at 3115, ending at 3117 just below MUSHROOM_1.
	/// </summary>
	public const int MON_LIZARD_1 = 3112;
	public const int MON_LIZARD_2 = 3113;
	public const int MON_LIZARD_3 = 3114;
	public const int MON_ELEPHANT_1 = 3115;
	public const int MON_ELEPHANT_2 = 3116;
	public const int MON_ELEPHANT_3 = 3117;
	/// <summary>
	/// ALPACA resumes after BIGMOUTH_3, at 3145.
	/// </summary>
	public const int MON_ALPACA_1 = 3145;
	public const int MON_ALPACA_2 = 3146;
	public const int MON_ALPACA_3 = 3147;
	public const int MON_HORSE_1 = 3148;
	public const int MON_HORSE_2 = 3149;
	public const int MON_HORSE_3 = 3150;
	/// <summary>
	/// TURTLE_3, at 3153, is the largest monster ID; there are twenty six-member species and eleven
	/// three-member species.
	/// </summary>
	public const int MON_TURTLE_1 = 3151;
	public const int MON_TURTLE_2 = 3152;
	public const int MON_TURTLE_3 = 3153;
}
