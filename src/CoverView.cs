using UnityEngine;

/// <summary>
/// The dimmed back cover (prefab UI/UIBackCover) that UIContainer and UIBase put behind a screen.
/// </summary>
public class CoverView : MonoBehaviour
{
    public void SetAlpha(float alpha)
    {
        foreach (UIWidget widget in GetComponentsInChildren<UIWidget>())
        {
            Color color = widget.color;
            color.a = alpha;
            widget.color = color;
        }
    }

    /// <summary>
    /// Lets the cover's sprites drop their atlas, for a loading screen that brings its own
    /// background; the cover still blocks taps.
    /// </summary>
    public void RemoveAtlas()
    {
        foreach (UISprite sprite in GetComponentsInChildren<UISprite>())
        {
            sprite.atlas = null;
        }
    }
}
