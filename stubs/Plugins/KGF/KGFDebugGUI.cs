// Stands in for KGF's KGFDebugGUI, the on-screen debug log that src/KGFDebugManager.cs expands and
// minimizes on a double tap. Nothing is drawn: it keeps whether it is expanded and says so in the
// log.
using UnityEngine;

public class KGFDebugGUI : MonoBehaviour
{
    static bool expanded = false;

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
