// Stands in for the share SDK's OpenPlatformBase, the base of its platforms (SinaWeibo): the
// callback type and the callback a platform answers through (src/SocialManager.cs sets it).
public class OpenPlatformBase
{
    public delegate void CallBack(UniShare.ResponseResult result);

    public CallBack OnCallBack;

    /// <summary>
    /// Answers the caller that the request was cancelled, when a callback is set.
    /// </summary>
    protected void AnswerCancelled()
    {
        if (OnCallBack != null)
        {
            OnCallBack(new UniShare.ResponseResult(UniShare.ReturnType.Cancel));
        }
    }
}
