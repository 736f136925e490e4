using UnityEngine;
using System.IO;
using System.Collections;
using System.Collections.Generic;

public class TestBundle : MonoBehaviour {

    public List<string> bundleName;

    private void Awake() {
        Debug.Log("Start");
        bundleName = new List<string>();
        string[] subFiles = Directory.GetFiles(Application.dataPath + "/CheckBundle/Bundles/");
        foreach (var l in subFiles) {
            // Contains matches ".meta" anywhere in the path, not only as the extension.
            if (!l.Contains(".meta")) {
                bundleName.Add("file://" + l);
            }
        }
        StartCoroutine(Test());
    }

    IEnumerator Test() {
        foreach (var path in bundleName) {
            Debug.Log("--------[Test]------------" + path);
            WWW www = new WWW(path);

            // Pauses the coroutine until the download finishes, so bundles load one after another.
            yield return www;
            if (string.IsNullOrEmpty(www.error)) {
                AssetBundle bundle = www.assetBundle;
                Object[] allObjects = bundle.LoadAll();
                foreach (var obj in allObjects) {
                    // The type must match exactly, so subclasses of Material or GameObject fall
                    // into neither branch.
                    if (obj.GetType() == typeof(Material)) {
                        Material m = obj as Material;
                        if (!m.shader.isSupported) {
                            Debug.LogWarning("[" + obj.name + "] : [" + m.shader.name + "]");
                        }
                    }
                    else if (obj.GetType() == typeof(GameObject)) {
                        GameObject go = Instantiate(obj) as GameObject;
                    }
                }
            }
            else {
                Debug.Log(www.error);
            }
            www.Dispose();
        }
    }
}
