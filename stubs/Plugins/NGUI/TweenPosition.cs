// Stands in for NGUI 2.x TweenPosition: tweens its object's local position from `from` to `to`
// (see UITweener). Written from the callers in src/.
using UnityEngine;

public class TweenPosition : UITweener
{
    public Vector3 from;
    public Vector3 to;

    protected override void OnUpdate(float factor, bool isFinished)
    {
        transform.localPosition = from * (1f - factor) + to * factor;
    }

    public static TweenPosition Begin(GameObject go, float duration, Vector3 pos)
    {
        TweenPosition comp = Begin<TweenPosition>(go, duration);
        comp.from = comp.transform.localPosition;
        comp.to = pos;
        FinishAtOnce(comp);
        return comp;
    }
}
