// Stands in for iTween: each tween call adds an iTween component to the object; after "delay"
// seconds it starts from the object's value at that moment and moves it to the target over "time"
// seconds (in Update, with Time.deltaTime), eased by "easetype". Keys are read in any case. Each
// frame it sends "onupdate" (ValueTo: with the current value; else with "onupdateparams"), and at
// the end "oncomplete" (with "oncompleteparams"), by name through SendMessage to
// "onupdatetarget" / "oncompletetarget" (default: the tweened object); then the component goes.
// A tween that starts stops the running tweens of the same kind on its object. Stop removes
// tweens without calling back. Written from the callers in src/ (the calls and keys they use).
using System;
using System.Collections;
using UnityEngine;

public class iTween : MonoBehaviour
{
    /// <summary>
    /// Only six of iTween's ease types are listed here, where iTween has many more (spring,
    /// easeInQuad and others). An easetype given as a string naming any other type makes Enum.Parse
    /// throw when the tween is launched.
    /// </summary>
    public enum EaseType
    {
        linear,
        easeOutSine,
        easeOutQuint,
        easeInOutQuint,
        easeOutExpo,
        easeOutCirc,
    }

    enum Kind
    {
        Move,
        Rotate,
        Scale,
        ScaleFrom,
        Value,
        Shake,
    }

    Kind kind;
    Hashtable args;
    float time = 1f;
    float delay = 0f;
    EaseType easeType = EaseType.easeOutExpo;
    bool isLocal = false;

    float elapsed = 0f;
    bool started = false;
    bool stopped = false;
    Vector3 fromVector;
    Vector3 toVector;
    float fromValue;
    float toValue;
    float currentValue;

    public static Hashtable Hash(params object[] args)
    {
        Hashtable table = new Hashtable(args.Length / 2);
        // An odd last argument is dropped here without a word. iTween logs an error for an odd
        // count and returns null.
        for (int i = 0; i + 1 < args.Length; i += 2)
        {
            table[args[i]] = args[i + 1];
        }
        return table;
    }

    public static void MoveTo(GameObject target, Hashtable args)
    {
        Launch(target, args, Kind.Move);
    }

    public static void RotateTo(GameObject target, Hashtable args)
    {
        Launch(target, args, Kind.Rotate);
    }

    public static void ScaleTo(GameObject target, Hashtable args)
    {
        Launch(target, args, Kind.Scale);
    }

    public static void ScaleTo(GameObject target, Vector3 scale, float time)
    {
        Launch(target, Hash("scale", scale, "time", time), Kind.Scale);
    }

    public static void ScaleFrom(GameObject target, Hashtable args)
    {
        Launch(target, args, Kind.ScaleFrom);
    }

    public static void ValueTo(GameObject target, Hashtable args)
    {
        Launch(target, args, Kind.Value);
    }

    public static void ShakePosition(GameObject target, Hashtable args)
    {
        Launch(target, args, Kind.Shake);
    }

    public static void Stop(GameObject target)
    {
        Stop(target, false);
    }

    public static void Stop(GameObject target, bool includeChildren)
    {
        foreach (iTween tween in includeChildren ? target.GetComponentsInChildren<iTween>() : target.GetComponents<iTween>())
        {
            tween.Dispose();
        }
    }

    static void Launch(GameObject target, Hashtable source, Kind kind)
    {
        Hashtable a = new Hashtable();
        foreach (DictionaryEntry e in source)
        {
            a[e.Key.ToString().ToLowerInvariant()] = e.Value;
        }
        iTween tween = target.AddComponent<iTween>();
        tween.kind = kind;
        tween.args = a;
        // Only time, delay, easetype and islocal are read here. iTween's speed (which it uses in
        // place of time), looptype and ignoretimescale keys are ignored. Each tween therefore runs
        // once, over its time, on scaled frame time.
        if (a.Contains("time"))
        {
            tween.time = Convert.ToSingle(a["time"]);
        }
        if (a.Contains("delay"))
        {
            tween.delay = Convert.ToSingle(a["delay"]);
        }
        if (a.Contains("easetype"))
        {
            object ease = a["easetype"];
            tween.easeType = ease is EaseType ? (EaseType)ease : (EaseType)Enum.Parse(typeof(EaseType), ease.ToString(), true);
        }
        if (a.Contains("islocal"))
        {
            tween.isLocal = (bool)a["islocal"];
        }
        if (kind == Kind.ScaleFrom)
        {
            // The object jumps to the given scale at once and grows back to the scale it had.
            tween.toVector = target.transform.localScale;
            target.transform.localScale = tween.Target(target.transform.localScale, "scale");
        }
    }

    void Dispose()
    {
        stopped = true;
        Destroy(this);
    }

    void Update()
    {
        if (stopped)
        {
            return;
        }
        elapsed += Time.deltaTime;
        if (!started)
        {
            if (elapsed < delay)
            {
                return;
            }
            elapsed -= delay;
            started = true;
            Begin();
        }
        float t = time > 0f ? Mathf.Clamp01(elapsed / time) : 1f;
        Apply(t);
        Callback("onupdate");
        if (stopped)
        {
            return;
        }
        if (t >= 1f)
        {
            stopped = true;
            Callback("oncomplete");
            Destroy(this);
        }
    }

    void Begin()
    {
        foreach (iTween other in gameObject.GetComponents<iTween>())
        {
            if (other != this && other.started && !other.stopped && other.kind == kind)
            {
                other.Dispose();
            }
        }
        Transform tf = transform;
        switch (kind)
        {
            case Kind.Move:
            case Kind.Shake:
                fromVector = isLocal ? tf.localPosition : tf.position;
                toVector = kind == Kind.Move ? Target(fromVector, "position") : fromVector;
                break;
            case Kind.Rotate:
                fromVector = (isLocal ? tf.localRotation : tf.rotation).eulerAngles;
                toVector = Target(fromVector, "rotation");
                // Each angle turns the short way round.
                toVector = new Vector3(ShortWay(fromVector.x, toVector.x), ShortWay(fromVector.y, toVector.y), ShortWay(fromVector.z, toVector.z));
                break;
            case Kind.Scale:
                fromVector = tf.localScale;
                toVector = Target(fromVector, "scale");
                break;
            case Kind.ScaleFrom:
                fromVector = tf.localScale;
                break;
            case Kind.Value:
                fromValue = Convert.ToSingle(args["from"]);
                toValue = Convert.ToSingle(args["to"]);
                break;
        }
    }

    /// <summary>
    /// The target vector: the whole-vector key (a Vector3 or a Transform), else the current vector
    /// with each of "x", "y", "z" that is given replaced.
    /// </summary>
    Vector3 Target(Vector3 current, string key)
    {
        if (args.Contains(key))
        {
            object v = args[key];
            if (v is Transform)
            {
                Transform t = (Transform)v;
                if (key == "position")
                {
                    return isLocal ? t.localPosition : t.position;
                }
                if (key == "rotation")
                {
                    return (isLocal ? t.localRotation : t.rotation).eulerAngles;
                }
                return t.localScale;
            }
            return (Vector3)v;
        }
        Vector3 result = current;
        if (args.Contains("x"))
        {
            result.x = Convert.ToSingle(args["x"]);
        }
        if (args.Contains("y"))
        {
            result.y = Convert.ToSingle(args["y"]);
        }
        if (args.Contains("z"))
        {
            result.z = Convert.ToSingle(args["z"]);
        }
        return result;
    }

    static float ShortWay(float from, float to)
    {
        float delta = (to - from) % 360f;
        if (delta > 180f)
        {
            delta -= 360f;
        }
        else if (delta < -180f)
        {
            delta += 360f;
        }
        return from + delta;
    }

    void Apply(float t)
    {
        float e = Ease(t);
        Transform tf = transform;
        switch (kind)
        {
            case Kind.Move:
                SetPosition(fromVector + (toVector - fromVector) * e);
                break;
            case Kind.Rotate:
                Quaternion rot = Quaternion.Euler(fromVector + (toVector - fromVector) * e);
                if (isLocal)
                {
                    tf.localRotation = rot;
                }
                else
                {
                    tf.rotation = rot;
                }
                break;
            case Kind.Scale:
            case Kind.ScaleFrom:
                tf.localScale = fromVector + (toVector - fromVector) * e;
                break;
            case Kind.Shake:
                if (t >= 1f)
                {
                    SetPosition(fromVector);
                    break;
                }
                // A random offset within the amount on each given axis, dying away over the time.
                Vector3 amount = Target(Vector3.zero, "amount");
                float fade = 1f - t;
                SetPosition(fromVector + new Vector3(
                    UnityEngine.Random.Range(-amount.x, amount.x) * fade,
                    UnityEngine.Random.Range(-amount.y, amount.y) * fade,
                    UnityEngine.Random.Range(-amount.z, amount.z) * fade));
                break;
            case Kind.Value:
                currentValue = fromValue + (toValue - fromValue) * e;
                break;
        }
    }

    void SetPosition(Vector3 pos)
    {
        if (isLocal)
        {
            transform.localPosition = pos;
        }
        else
        {
            transform.position = pos;
        }
    }

    float Ease(float t)
    {
        switch (easeType)
        {
            case EaseType.easeOutSine:
                return Mathf.Sin(t * Mathf.PI * 0.5f);
            case EaseType.easeOutQuint:
                return 1f - Mathf.Pow(1f - t, 5f);
            case EaseType.easeInOutQuint:
                return t < 0.5f ? 16f * Mathf.Pow(t, 5f) : 1f - Mathf.Pow(-2f * t + 2f, 5f) * 0.5f;
            case EaseType.easeOutExpo:
                return t >= 1f ? 1f : 1f - Mathf.Pow(2f, -10f * t);
            case EaseType.easeOutCirc:
                return Mathf.Sqrt(1f - (t - 1f) * (t - 1f));
            default:
                return t;
        }
    }

    void Callback(string key)
    {
        if (!args.Contains(key))
        {
            return;
        }
        string method = args[key] as string;
        if (string.IsNullOrEmpty(method))
        {
            return;
        }
        GameObject receiver = gameObject;
        if (args.Contains(key + "target"))
        {
            receiver = args[key + "target"] as GameObject;
        }
        if (receiver == null)
        {
            return;
        }
        object param = args.Contains(key + "params") ? args[key + "params"] : null;
        if (kind == Kind.Value && key == "onupdate")
        {
            param = currentValue;
        }
        if (param != null)
        {
            receiver.SendMessage(method, param, SendMessageOptions.DontRequireReceiver);
        }
        else
        {
            receiver.SendMessage(method, SendMessageOptions.DontRequireReceiver);
        }
    }
}
