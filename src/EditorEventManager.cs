/*
 * Static event hub: FireEvent passes a string type and optional data to every handler on OnEvent,
 * and CleanEvent drops all handlers.
 */
using UnityEngine;

public class EditorEventManager
{
    public delegate void OnEventHandler(string type, object data);
    public static OnEventHandler OnEvent;

    public static void CleanEvent()
    {
        OnEvent = null;
    }

    public static void FireEvent(string type, object data)
    {
        if (OnEvent != null)
            OnEvent(type, data);
    }
    public static void FireEvent(string type)
    {
        FireEvent(type, null);
    }
}
