using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Base of the game's behaviours: a global event bus keyed by name, text by key, prefab creation by
/// resource path and position helpers.
/// </summary>
public class UBehaviour : MonoBehaviour
{
    public delegate void eventCallback(object data);

    // One listener per object and event name; an event sent by any object reaches every listener.
    private class Listener
    {
        public UBehaviour owner;
        public string evt;
        public eventCallback callback;
    }

    private static List<Listener> listeners = new List<Listener>();

    public virtual void Init()
    {
    }

    public virtual void OnDestroy()
    {
        listeners.RemoveAll(l => (object)l.owner == (object)this);
    }

    /// <summary>
    /// Registers cb for evt on this object; a second call for the same name replaces the first.
    /// </summary>
    public void AddListener(string evt, eventCallback cb)
    {
        foreach (Listener l in listeners)
        {
            if ((object)l.owner == (object)this && l.evt == evt)
            {
                l.callback = cb;
                return;
            }
        }
        Listener listener = new Listener();
        listener.owner = this;
        listener.evt = evt;
        listener.callback = cb;
        listeners.Add(listener);
    }

    public void RemoveListener(string evt)
    {
        listeners.RemoveAll(l => (object)l.owner == (object)this && l.evt == evt);
    }

    public static void SendEvent(string evt)
    {
        SendEvent(evt, null);
    }

    /// <summary>
    /// Calls every listener of evt in the order they were added; a destroyed owner is dropped.
    /// </summary>
    public static void SendEvent(string evt, object data)
    {
        listeners.RemoveAll(l => l.owner == null);
        foreach (Listener l in listeners.ToArray())
        {
            if (l.evt == evt && l.owner != null && listeners.Contains(l))
            {
                l.callback(data);
            }
        }
    }

    /// <summary>
    /// The text for key in the current language.
    /// </summary>
    public string L(string key)
    {
        return Lang.Get(key);
    }

    /// <summary>
    /// A new instance of the prefab at the resource path (also looked up under "Prefab/").
    /// </summary>
    public GameObject CreateGameObject(string path)
    {
        return ResourceLoader.Instance.Get(path);
    }

    public float x
    {
        get { return transform.position.x; }
        set { Vector3 p = transform.position; p.x = value; transform.position = p; }
    }

    public float y
    {
        get { return transform.position.y; }
        set { Vector3 p = transform.position; p.y = value; transform.position = p; }
    }

    public float z
    {
        get { return transform.position.z; }
        set { Vector3 p = transform.position; p.z = value; transform.position = p; }
    }

    public float localx
    {
        get { return transform.localPosition.x; }
    }

    public float localy
    {
        get { return transform.localPosition.y; }
    }

    public float localz
    {
        get { return transform.localPosition.z; }
        set { Vector3 p = transform.localPosition; p.z = value; transform.localPosition = p; }
    }

    public bool Active
    {
        get { return gameObject.activeSelf; }
        set { gameObject.SetActive(value); }
    }

    public void SetLocalX(Transform t, float value)
    {
        Vector3 p = t.localPosition;
        p.x = value;
        t.localPosition = p;
    }

    public void SetLocalX(GameObject go, float value)
    {
        SetLocalX(go.transform, value);
    }

    public void SetLocalY(GameObject go, float value)
    {
        Vector3 p = go.transform.localPosition;
        p.y = value;
        go.transform.localPosition = p;
    }

    public void SetLocalZ(GameObject go, float value)
    {
        Vector3 p = go.transform.localPosition;
        p.z = value;
        go.transform.localPosition = p;
    }
}
