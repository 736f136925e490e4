using UnityEngine;

/// <summary>
/// Puts the game's shortcut on the Android home screen through the plug-in's Java class.
/// </summary>
public static class ShortcutManager
{
    private const string INTERFACE_CLASS = "com.jaltalia.android.shortcut.ShortcutUnityInterface";
    private const string API_INIT_PLUGIN = "initPlugin";
    private const string API_ADD_SHORTCUT = "addShortcut";

    private static AndroidJavaClass interfaceClass;

    public static void Init()
    {
        if (interfaceClass == null)
        {
            interfaceClass = new AndroidJavaClass(INTERFACE_CLASS);
        }
        interfaceClass.CallStatic(API_INIT_PLUGIN);
    }

    /// <summary>
    /// A home-screen shortcut named name that starts the game.
    /// </summary>
    public static void AddShortcut(string name)
    {
        interfaceClass.CallStatic(API_ADD_SHORTCUT, name);
    }
}
