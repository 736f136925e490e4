// Part of the engine stand-in (stubs/UnityEngine): stands in for the Java side of the Alipay plug-in
// (class ...android.alipay.AlipayUnityInterface, reached through AndroidJavaClass). A billing stand-in:
// no payment is ever made; pay answers "user cancelled" (6001) the way the plug-in answers, by a message
// to the "AlipayManager" object's OnResponse, delivered on the next frame.
namespace UnityEngine
{
    internal class AlipayUnityInterface
    {
        public void initPlugin(string userInfo)
        {
        }

        public void pay(string payInfo)
        {
            Host.SendNativeLater("AlipayManager", "OnResponse", "6001#cancelled");
        }
    }
}
