// Stands in for NGUI 2.x UITweener, the base of the Tween* components: after delay seconds it
// moves a value from `from` to `to` over duration seconds, in Update with Time.deltaTime, shaped by
// method and then by animationCurve. When done it disables itself, calls onFinished, and sends
// callWhenFinished (with itself) to eventReceiver. Written from the callers in src/.
// eventReceiver is [NonSerialized] only so that the engine stand-in does not fill it with a blank
// placeholder on a placeholder prefab: unset, no message is sent.
using UnityEngine;

public class UITweener : MonoBehaviour
{
    public enum Method
    {
        Linear,
        EaseIn,
        EaseOut,
        EaseInOut,
    }

    public delegate void OnFinished(UITweener tween);

    public Method method = Method.Linear;
    public AnimationCurve animationCurve = new AnimationCurve(new Keyframe(0f, 0f, 0f, 1f), new Keyframe(1f, 1f, 1f, 0f));
    public float delay = 0f;
    public float duration = 1f;
    [System.NonSerialized] public GameObject eventReceiver;
    public string callWhenFinished;
    public OnFinished onFinished;

    float mElapsed = 0f;

    /// <summary>
    /// Starts the tween again from its beginning (Begin calls this on a reused component).
    /// </summary>
    public void Reset()
    {
        mElapsed = 0f;
    }

    void Update()
    {
        mElapsed += Time.deltaTime;
        if (mElapsed < delay)
        {
            return;
        }
        float factor = duration > 0f ? Mathf.Clamp01((mElapsed - delay) / duration) : 1f;
        Sample(factor, factor >= 1f);
        if (factor >= 1f)
        {
            enabled = false;
            if (onFinished != null)
            {
                onFinished(this);
            }
            if (eventReceiver != null && !string.IsNullOrEmpty(callWhenFinished))
            {
                eventReceiver.SendMessage(callWhenFinished, this, SendMessageOptions.DontRequireReceiver);
            }
        }
    }

    /// <summary>
    /// Sets the value for a point of the tween (0 start, 1 end).
    /// </summary>
    public void Sample(float factor, bool isFinished)
    {
        float val = Mathf.Clamp01(factor);
        if (method == Method.EaseIn)
        {
            val = 1f - Mathf.Sin(0.5f * Mathf.PI * (1f - val));
        }
        else if (method == Method.EaseOut)
        {
            val = Mathf.Sin(0.5f * Mathf.PI * val);
        }
        else if (method == Method.EaseInOut)
        {
            val = val - Mathf.Sin(2f * Mathf.PI * val) / (2f * Mathf.PI);
        }
        if (animationCurve != null)
        {
            val = animationCurve.Evaluate(val);
        }
        OnUpdate(val, isFinished);
    }

    protected virtual void OnUpdate(float factor, bool isFinished)
    {
    }

    /// <summary>
    /// The Begin of each Tween*: finds or adds the tween on go, restarts it over duration, and,
    /// for a duration of zero or less, sets the end value at once and leaves it disabled.
    /// </summary>
    protected static T Begin<T>(GameObject go, float duration) where T : UITweener
    {
        T comp = go.GetComponent<T>();
        if (comp == null)
        {
            comp = go.AddComponent<T>();
        }
        comp.duration = duration;
        comp.Reset();
        comp.enabled = true;
        return comp;
    }

    protected static void FinishAtOnce(UITweener comp)
    {
        if (comp.duration <= 0f)
        {
            comp.Sample(1f, true);
            comp.enabled = false;
        }
    }
}
