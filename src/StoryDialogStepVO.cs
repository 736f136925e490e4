/// <summary>
/// One step of a story dialog: the speaker, the side it stands on and its lines, shown one by one.
/// </summary>
public class StoryDialogStepVO
{
    public UIStoryDialogView.CharImage charImage;
    public UIStoryDialogView.CharPos charPos;
    public string[] dialogList;
}
