// Part of the engine stand-in (stubs/UnityEngine): the UnityEditor namespace, which two scripts import
// without naming anything from it; a namespace needs a type to exist in an assembly.
namespace UnityEditor
{
    internal static class Placeholder { }
}
