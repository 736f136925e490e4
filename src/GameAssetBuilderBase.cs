/*
 * Shared helpers for the avatar builders: parenting objects to or under the builder, outlining a
 * character body and instantiating a fresh unit shell prefab from Resources.
 */
using UnityEngine;

public class GameAssetBuilderBase : MonoBehaviour {

    public const string UNIT_SHELL_PATH = "Prefab/Character/Base/UnitShell";

    public void AddChildObject(GameObject obj) {
        obj.transform.parent = this.transform;
        obj.transform.localPosition = Vector3.zero;
    }

    public void AddToParentObject(GameObject obj) {
        this.transform.parent = obj.transform;
        this.transform.localPosition = Vector3.zero;
    }

    public void SetObjectOutLine(GameObject obj, float value){
        UFactory.SetObjectOutLine(obj, value);
    }

    public void SetCharacterBodyOutLine(GameObject bodyObj, float value) {
        Transform bodyScale = bodyObj.transform;
        // Only the first active child with a renderer is outlined, since the loop returns right
        // after it; a body with no children is only logged.
        if (bodyScale.childCount > 0) {
            for (int i = 0; i < bodyScale.childCount; i++) {
                Transform part = bodyScale.GetChild(i);
                if (part.gameObject.activeSelf && part.renderer != null) {
                    UFactory.SetObjectOutLine(part.gameObject, value);
                    return;
                }
            }
        }
        else {
            Debug.Log("Find Body Error: " + bodyObj.name);
        }
    }

    public GameObject GetUnitShell(){
        // Loads the prefab by path and instantiates a new copy on every call.
        GameObject shell = Instantiate(Resources.Load(UNIT_SHELL_PATH)) as GameObject;
        return shell;
    }

}
