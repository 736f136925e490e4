using Knight.StageEditor;

/// <summary>
/// The stage editor's shared state. The battle code reads it while Config.isEditor is set, so it
/// lives in the global namespace beside the battle classes that use it.
/// </summary>
public static class EditorConfig
{
    /// <summary>
    /// The area, stage and battle being edited; the start panel replaces it on each battle choice.
    /// </summary>
    public static EditorSceneVO sceneVO;
}
