// Part of the engine stand-in (stubs/UnityEngine): stands in for the Java side of the Weixin share plug-in
// (class ...android.weixin.WeixinUnityInterface, reached through AndroidJavaClass). There is no Weixin app on
// this machine: the init answers false (not available), so nothing is ever shared.
namespace UnityEngine
{
    internal class WeixinUnityInterface
    {
        public bool wxInitApp(string appId)
        {
            return false;
        }
    }
}
