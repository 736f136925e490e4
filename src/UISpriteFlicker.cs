using UnityEngine;

/// <summary>
/// Makes a widget (the light of a tutorial cover) fade in and out without end.
/// </summary>
public class UISpriteFlicker : MonoBehaviour
{
    public float minAlpha = 0.3f;
    public float duration = 0.5f;

    private bool isFading;

    void Start()
    {
        InvokeRepeating("Flicker", 0, duration);
    }

    void Flicker()
    {
        isFading = !isFading;
        TweenAlpha.Begin(gameObject, duration, isFading ? minAlpha : 1f);
    }
}
