// Part of the engine stand-in (stubs/UnityEngine): stands in for the Java side of the analytics plug-in
// (class ...android.gai.GAIUnityInterface, reached through AndroidJavaClass). It sends nothing anywhere and
// answers nothing; AndroidJavaObject.Sent records the tracker id and each event ("category#action#label#value").
namespace UnityEngine
{
    internal class GAIUnityInterface
    {
        public void initPlugin(string trackerId)
        {
        }

        public void sendEvent(string param)
        {
        }
    }
}
