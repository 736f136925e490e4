// Lookups the NGUI stand-ins share: a component on an object, or on the nearest object above.
// Not an NGUI type; used only inside these stand-ins.
using UnityEngine;

static class NGUIFind
{
    public static T On<T>(GameObject go) where T : Component
    {
        return go.GetComponent<T>();
    }

    public static T InParents<T>(Transform t) where T : Component
    {
        for (; t != null; t = t.parent)
        {
            T comp = t.GetComponent<T>();
            if (comp != null)
            {
                return comp;
            }
        }
        return null;
    }
}
