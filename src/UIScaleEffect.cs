using UnityEngine;

/// <summary>
/// Pulses its object's scale with a TweenScale until it is removed; whoever removes it also removes
/// the TweenScale and resets the scale.
/// </summary>
public class UIScaleEffect : MonoBehaviour
{
    public float scale = 1.1f;
    public float duration = 0.4f;

    private Vector3 baseScale;
    private bool isGrowing;

    void Start()
    {
        baseScale = transform.localScale;
        InvokeRepeating("Pulse", 0, duration);
    }

    void Pulse()
    {
        isGrowing = !isGrowing;
        TweenScale.Begin(gameObject, duration, isGrowing ? baseScale * scale : baseScale);
    }
}
