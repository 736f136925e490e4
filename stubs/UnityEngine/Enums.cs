// Part of the engine stand-in (stubs/UnityEngine): stands in for the engine's enums the scripts use
// (Unity's names and values).
using System;

namespace UnityEngine
{
    public enum RuntimePlatform
    {
        OSXEditor = 0,
        WindowsEditor = 7,
        IPhonePlayer = 8,
        Android = 11
    }

    /// <summary>
    /// Unity also defines ReachableViaCarrierDataNetwork (1), which this stub lacks, so only no
    /// network and local network can be expressed here.
    /// </summary>
    public enum NetworkReachability
    {
        NotReachable = 0,
        ReachableViaLocalAreaNetwork = 2
    }

    public enum SendMessageOptions
    {
        RequireReceiver = 0,
        DontRequireReceiver = 1
    }

    public enum TouchPhase
    {
        Ended = 3,
        Canceled = 4
    }

    public enum ScreenOrientation
    {
        LandscapeLeft = 3
    }

    public enum ForceMode
    {
        Force = 0,
        Impulse = 1,
        VelocityChange = 2,
        Acceleration = 5
    }

    [Flags]
    public enum RigidbodyConstraints
    {
        FreezePositionX = 2,
        FreezePositionY = 4,
        FreezePositionZ = 8,
        FreezeRotation = 112
    }

    public enum WrapMode
    {
        Once = 1,
        Loop = 2
    }

    public enum PlayMode
    {
        StopAll = 4
    }

    public enum AudioRolloffMode
    {
        Linear = 1
    }

    public enum LogType
    {
        Error = 0,
        Warning = 2,
        Log = 3,
        Exception = 4
    }
}
