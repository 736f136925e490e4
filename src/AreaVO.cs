using System.Collections.Generic;

/// <summary>
/// One row of the area table.
/// </summary>
public class AreaVO
{
    public int Id;
    public int LevelLock;
    public string Name;

    /// <summary>
    /// The stages of this area in file order, looked up on each read; null when the area has none.
    /// </summary>
    public List<StageVO> StageList
    {
        get { return GameConfig.GetStageByAreaId(Id); }
    }
}
