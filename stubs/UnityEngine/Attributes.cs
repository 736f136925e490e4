// Part of the engine stand-in (stubs/UnityEngine): stands in for the engine's script attributes
// (inspector and editor hints; only SerializeField changes what the stand-in does, see Placeholders.cs).
using System;

namespace UnityEngine
{
    [AttributeUsage(AttributeTargets.Field)]
    public sealed class SerializeField : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class HideInInspector : Attribute
    {
    }
}
