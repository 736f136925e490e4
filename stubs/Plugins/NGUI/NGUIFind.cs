// Lookups the NGUI stand-ins share: a component on an object, or on the nearest object above. They
// only find (GetComponents), so they add nothing to the engine stand-in's placeholder objects, where
// GetComponent adds a missing component. Not an NGUI type; used only inside these stand-ins.
using UnityEngine;

static class NGUIFind
{
    public static T On<T>(GameObject go) where T : Component
    {
        T[] found = go.GetComponents<T>();
        return found.Length > 0 ? found[0] : null;
    }

    public static T InParents<T>(Transform t) where T : Component
    {
        for (; t != null; t = t.parent)
        {
            T comp = On<T>(t.gameObject);
            if (comp != null)
            {
                return comp;
            }
        }
        return null;
    }
}
