// Stands in for NGUI 2.x TweenScale: tweens its object's local scale from `from` to `to` (see
// UITweener). Written from the callers in src/.
using UnityEngine;

public class TweenScale : UITweener
{
    public Vector3 from = Vector3.one;
    public Vector3 to = Vector3.one;

    protected override void OnUpdate(float factor, bool isFinished)
    {
        transform.localScale = from * (1f - factor) + to * factor;
    }

    public static TweenScale Begin(GameObject go, float duration, Vector3 scale)
    {
        TweenScale comp = Begin<TweenScale>(go, duration);
        comp.from = comp.transform.localScale;
        comp.to = scale;
        FinishAtOnce(comp);
        return comp;
    }
}
