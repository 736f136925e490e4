// Part of the engine stand-in (stubs/UnityEngine): stands in for the Java side of the Alipay plug-in
// (class ...android.alipay.AlipayUnityInterface, reached through AndroidJavaClass). A billing stand-in:
// no payment is ever made; pay answers "user cancelled" (6001) the way the plug-in answers, by a message
// to the "AlipayManager" object's OnResponse, delivered on the next frame. Only a test may set Paid, and
// then pay answers "paid" (9000).
namespace UnityEngine
{
    public class AlipayUnityInterface
    {
        public static bool Paid;

        public void initPlugin(string userInfo)
        {
        }

        public void pay(string payInfo)
        {
            Host.SendNativeLater("AlipayManager", "OnResponse", Paid ? "9000#paid" : "6001#cancelled");
        }
    }
}
