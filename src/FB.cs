/*
 * Holds static login state and a result carrying error text and a texture.
 */
using UnityEngine;

public class FB
{
    public static string UserId;

    public static bool IsLoggedIn;
}

public class FBResult
{
    public string Error;

    public Texture2D Texture;
}
