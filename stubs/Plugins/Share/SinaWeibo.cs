// Stands in for the share SDK's SinaWeibo platform (src/SocialManager.cs). There is no account to
// sign in to here: it is never bound, and a sign-in or a share is answered "cancelled" through
// OnCallBack (when one is set).
public class SinaWeibo : OpenPlatformBase
{
    public static SinaWeibo instance = new SinaWeibo();

    public bool IsBinded
    {
        get { return false; }
    }

    public void Authorize()
    {
        AnswerCancelled();
    }

    public void ShareWithImage(string text, byte[] image)
    {
        AnswerCancelled();
    }
}
