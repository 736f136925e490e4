// Stands in for KGF's KGFDebugGUI, the on-screen debug log that src/KGFDebugManager.cs expands and
// minimizes on a double tap (the overlay prefab Prefab/Debug/KGFDebugManager holds it). Nothing is drawn:
// while enabled it takes the game's log messages (Application.RegisterLogCallback) into its list, and it
// keeps whether it is expanded and says so in the log.
using System.Collections.Generic;
using UnityEngine;

public class KGFDebugGUI : MonoBehaviour
{
    static bool expanded = false;

    // The messages the overlay lists, oldest first.
    public readonly List<string> logs = new List<string>();

    void OnEnable()
    {
        Application.RegisterLogCallback(HandleLog);
    }

    void OnDisable()
    {
        Application.RegisterLogCallback(null);
    }

    void HandleLog(string condition, string stackTrace, LogType type)
    {
        logs.Add(condition);
    }

    public static void Expand()
    {
        expanded = true;
        Debug.Log("KGFDebugGUI expanded: " + expanded);
    }

    public static void Minimize()
    {
        expanded = false;
        Debug.Log("KGFDebugGUI expanded: " + expanded);
    }
}
