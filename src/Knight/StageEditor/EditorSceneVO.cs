namespace Knight.StageEditor
{
    /// <summary>
    /// What the editor is working on: the ids chosen on the start panel and the battle layout read
    /// from the battle file.
    /// </summary>
    public class EditorSceneVO
    {
        public int areaId;
        public int stageId;
        public int battleId;
        public int resourceId;
        public int bgId;
        public CfgBattleVO cfgBattleVO;
    }
}
