/*
 * Static access to the UI root hierarchy plus a cache of reusable UI objects. Root finds or
 * creates the root, and Active and Cache return its Anchor/Active and Anchor/Cache children. Add
 * reuses an object stored under the requested path with '/' turned into '_', otherwise loads a new
 * one, then parents it under Active or the root. ToCache moves an object under Anchor/Cache,
 * deactivates it and records it by its object name, which is the key Add looks for.
 */
using UnityEngine;
using System.Collections;
using System.Collections;

public class UIGameRoot : UBehaviour 
{
    /// <summary>
    /// Keyed by object name. Add creates it on first use and removes an entry when it reuses it, so
    /// each cached object is handed out once.
    /// </summary>
    public static Hashtable cacheTable;

    public static Transform Root ()
    {
        if (Global.GameUIRoot == null)
        {
            // An existing GUI camera's parent is taken as the root. Only when neither exists is
            // the General/UI Root prefab loaded, and its first child must carry the Camera.
            if (Global.GUICamera == null)
            {
                Global.GameUIRoot = ResourceLoader.Instance.Get("General/UI Root");
                Global.GameUIRoot.transform.parent = null;
                Global.GameUIRoot.transform.localPosition = new Vector3(1000, 1000, 1000);
                Global.GameUIRoot.transform.localScale = Vector3.one;
                
                Global.GUICamera = Global.GameUIRoot.transform.GetChild(0).GetComponent<Camera>();
            }
            else
            {
                Global.GameUIRoot = Global.GUICamera.transform.parent.gameObject;
            }
        } 

        // Returns the root's first child, not the root itself, and the Anchor paths are looked up
        // under it.
        return Global.GameUIRoot.transform.GetChild(0);
    }

    private static Transform Cache ()
    {
        return Root ().FindChild ("Anchor/Cache");
    }

    public static Transform Active ()
    {
        return Root ().FindChild ("Anchor/Active");
    }

    public static int ActiveCount 
    {
        get
        {
            // Subtracts at most one: a Loading child plus two windows counts 2, while Loading,
            // TutorialCover and two windows count 3.
            int count = Active ().childCount;
            for (int i = 0; i < count; i++) 
            {
                Transform child = Active ().GetChild (i);
                if (child.name.Contains ("Loading") || child.name.Contains ("TutorialCover"))
                {
                    count--;
                    break;
                }
            }
            return count;
        }
    } 

    public static GameObject Get (string name)
    {
        Transform trans = Root ().FindChild (name);
        if (trans != null)
        {
            return trans.gameObject;
        }
        return null;
    }

    public static GameObject Add (string name)
    {
        return Add (name, true);
    }

    public static GameObject Add (string name, bool inDefaultAnchor)
    {
        GameObject go = null;
        if (cacheTable == null) 
        {
            cacheTable = new Hashtable();
        }
        foreach (DictionaryEntry myDE in cacheTable) 
        {
            // Keys are compared with the path after '/' becomes '_', so "a/b" matches "a_b". The
            // loop breaks right after Remove, because changing a Hashtable ends its enumeration.
            if (myDE.Key.ToString() == name.Replace("/", "_"))
            {
                go = myDE.Value as GameObject;
                if (go != null) 
                {
                    go.SetActive(true);
                }
                // The entry is dropped even when its object was destroyed. go then tests null, so
                // a fresh object is loaded.
                cacheTable.Remove (myDE.Key);
                break;
            }
        }
        if(go == null)
        {
            go = ResourceLoader.Instance.Get (name);
        }

        if (go != null)
        {
            // A reused object keeps the UIPanel it got on first use.
            if (go.GetComponent<UIPanel>() == null)
            {
                go.AddComponent<UIPanel>();
            }

            if (inDefaultAnchor)
            {
                go.transform.parent = Active ();
            }
            else
            {
                go.transform.parent = Root ();
            }
            // Position and scale are reset after reparenting, whether the object is new or came
            // from the cache.
            go.transform.localPosition = Vector3.zero;
            go.transform.localScale = Vector3.one;
        }
        
        return go;
    }
    
    /// <summary>
    /// -帮助方法，创建一个UI 对象&&并缓存他
    /// </summary>
    /// <param name="name">Name.</param>
    public static void Cache(string name)
    {
        // Goes through Add, so an object already cached under that name is reused before being
        // stored again.
        ToCache(Add(name));
    }

    public static void ToCache (GameObject obj)
    {
        obj.transform.parent = Cache ();
        obj.transform.localPosition = Vector3.zero;
        obj.transform.localPosition = Vector3.zero;
        string type = obj.name;
        // Hashtable yields null for a missing key, so this either adds an entry or replaces the
        // stored object. It matches Add only if the object's name equals the path with '/' as '_'.
        if (cacheTable [type] == null)
        {
            cacheTable.Add (obj.name, obj);
        }
        else
        {
            cacheTable [type] = obj;
        }

        // Stays inactive until Add reactivates it on reuse.
        obj.SetActive (false);
    }

    public static void Remove (string name)
    {
        // Destroys only the cached child with that name. Its cacheTable entry remains until Add
        // next looks it up.
        Transform trans = Cache ().FindChild (name);
        if (trans != null)
        {
            Destroy (trans.gameObject);
        }
    }

    public static void RemoveAll ()
    {
        Transform trans = Active ();
        int count = trans.childCount;
        // Walks backwards and destroys every Active child whose name lacks Loading. Unlike in
        // ActiveCount, TutorialCover objects are removed too.
        for (int i = count - 1; i >= 0; i--) 
        {
            if (!trans.GetChild (i).name.Contains ("Loading")) 
            {
                Destroy (trans.transform.GetChild (i).gameObject);
            }
        }
    }

    /// <summary>
    /// -帮助方法，预加载UI，预（Loading，PressPanel，background，等等）
    /// </summary>
    public static void PreLoad (string name)
    {
        // Creates or reuses the object and parks it, inactive, in the cache for a later Add.
        GameObject go = UIGameRoot.Add(name);
        UIGameRoot.ToCache (go);
    }

    public static void PreLoad()
    {
        
    }
}
