/*
 * Item placement with position and scale turned into Unity vectors. Rank levels are kept both as
 * the RankLevel string and as a cached parsed list, and SetRankLevelList updates both.
 */
using UnityEngine;
using System.Collections.Generic;

public class CfgItemVO {
    public int Id;
    public int ItemId;
    public string RankLevel;
    public double PosX, PosY, PosZ;

    public double Scale = 1;
    public int TileX = 1;
    public int TileY = 1;

    private List<int> _rankLevelList;

    public Vector3 GetPosition() {
        return new Vector3((float)PosX, (float)PosY, (float)PosZ);
    }
    public Vector3 GetScale() {
        return new Vector3(1, 1, 1) * (float)Scale;
    }
    public List<int> GetRankLevelList() {
        // Parsed only once, so a later direct change to RankLevel is not seen while the cache is
        // kept.
        if (_rankLevelList == null) {
            if (string.IsNullOrEmpty(RankLevel)) {
                _rankLevelList = GetDefaultRankLevelList();
            } else {
                _rankLevelList = UTools.StringToIntList(RankLevel);
            }
        }
        return _rankLevelList;
    }
    public void SetRankLevelList(List<int> list) {
        _rankLevelList = list;
        RankLevel = UTools.IntListToString(_rankLevelList);
    }

    public static List<int> GetDefaultRankLevelList() {

        // Needs BattleController.Instance and its stageVO, since the defaults come from the
        // current stage's area.
        int areaId = BattleController.Instance.stageVO.AreaId;
        return UFactory.GetDefualtUnitRankLevelList(areaId);

    }

    public CfgItemVO GetCopyVO() {
        // Id, TileX and TileY are not copied, so the copy has Id 0 and tile sizes 1.
        CfgItemVO vo = new CfgItemVO();
        vo.RankLevel = RankLevel;
        vo.PosX = PosX;
        vo.PosY = PosY;
        vo.PosZ = PosZ;
        vo.Scale = Scale;
        vo.RankLevel = RankLevel;
        vo.ItemId = ItemId;
        return vo;
    }
}
