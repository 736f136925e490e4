// Part of the engine stand-in (stubs/UnityEngine): stands in for the Java side of the tracking plug-in
// (class ...android.tracking.TrackingUnityInterface, reached through AndroidJavaClass). It tracks nothing and
// answers nothing; AndroidJavaObject.Sent records its init (app id, channel), pauses and resumes.
namespace UnityEngine
{
    internal class TrackingUnityInterface
    {
        public void initTalkingData(string appId, string channel)
        {
        }

        public void onAppPause()
        {
        }

        public void onAppResume()
        {
        }
    }
}
