using System.Collections.Generic;

namespace Knight.StageEditor
{
    public static class StageEditorConst
    {
        /// <summary>
        /// The battle items the editor offers, in list order: pickups, traps, then blocks.
        /// </summary>
        public static readonly List<int> ItemIdList = new List<int>()
        {
            BattleItem.CROWN_ID, BattleItem.REDHAERT_ID, BattleItem.DOUNT_ID,
            BattleItem.BOMB_ID, BattleItem.ICEPICK_1_ID, BattleItem.ICEPICK_2_ID,
            BattleItem.FIREWORK_1_ID, BattleItem.FIREWORK_2_ID,
            BattleItem.BLOCK_1_1_ID, BattleItem.BLOCK_1_2_ID, BattleItem.BLOCK_3_1_ID,
            BattleItem.BLOCK_3_2_ID, BattleItem.BLOCK_5_1_ID, BattleItem.BLOCK_5_2_ID,
            BattleItem.BLOCK_5_3_ID, BattleItem.BLOCK_5_4_ID, BattleItem.BLOCK_5_5_ID
        };
    }
}
