// Part of the engine stand-in (stubs/UnityEngine): stands in for the Java side of the chat app's share plug-in
// (class ...WeixinUnityInterface, reached through AndroidJavaClass). The plug-in starts; a share is answered
// "user cancelled" (code -2) the way the plug-in answers, by a message "<type>#<code>" to the "WXManager"
// object's OnWXResponse, delivered on the next frame. Only a test's own call may make shares succeed.
namespace UnityEngine
{
    public class WeixinUnityInterface
    {
        /// <summary>Set by a test: shares answer success (code 0).</summary>
        public static bool ShareSucceeds;

        public bool wxInitApp(string appId)
        {
            return true;
        }

        public void wxSendLinkWithImageData(string url, byte[] image, string title, string content)
        {
            Host.SendNativeLater("WXManager", "OnWXResponse", "link#" + (ShareSucceeds ? 0 : -2));
        }
    }
}
