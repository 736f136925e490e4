/*
 * Builds one queen avatar at a time. CreateQueenAvatar returns a unit shell with an empty Body
 * placeholder at once, then starts loading the queen's bundle. When the bundle arrives, the
 * placeholder is swapped for the model stored under the queen id. The builder keeps a single
 * request in queenId and curBuildQueen, and the load callback builds from whatever those hold when
 * it fires. A missing bundle info, a failed load or a missing asset is only logged, and the
 * placeholder stays.
 */
using UnityEngine;

public class QueenAvatarBuilder : GameAssetBuilderBase {

    public const string INSTANCE_NAME = "[QueenAvatarBuilder]";
    public const string LOADER_NAME = "[AvatarLoader]";
    public const float OUTLINE_WIDTH_QUEEN = 0.01f;

    private static QueenAvatarBuilder instance;

    private BundleLoader loader;
    private int queenId;

    private BundleInfoVO curBundleInfo;

    private Queen curBuildQueen;

    /// <summary>
    /// Created on first access on a new GameObject, which also runs Init.
    /// </summary>
    public static QueenAvatarBuilder Instance {
        get {
            if (instance == null) {
                GameObject go = new GameObject(INSTANCE_NAME);
                instance = go.AddComponent<QueenAvatarBuilder>();
                instance.Init();
            }

            return instance;
        }
    }

    public void Init() {
        loader = BundleLoader.GetLoader(LOADER_NAME);
        AddChildObject(loader.gameObject);
    }

    public GameObject CreateQueenAvatar(int queenId) {
        this.queenId = queenId;
        GameObject gameShell = GetUnitShell();
        Queen queen = gameShell.AddComponent<Queen>();
        queen.queenId = queenId;
        queen.initState = 1;
        GameObject body = new GameObject("Body");
        queen.AddChildObject(body);
        queen.bodyObject = body;
        StartLoadQueenBundle(queen);
        return gameShell;
    }

    private void StartLoadQueenBundle(Queen queen) {
        curBuildQueen = queen;
        string bundleName = UFactory.GetPrincessBundleNameById(queenId);
        BundleInfoVO infoVO = Global.BootData.GetBundleInfoByName(bundleName);
        curBundleInfo = infoVO;

        // With no bundle info the load never starts, and the shell keeps its empty body.
        if (infoVO == null) {
            Debug.Log("Can't Find Queen Bundle: " + bundleName);
            return;
        }

        // Resources-priority bundles load from a local path under Bundle/; others load from their
        // src and version.
        if (infoVO.pirority == BundleInfoVO.LoadPriority.Resources) {
            string localPath = "Bundle/" + infoVO.bundleName;
            loader.LoadLocalBundle(localPath, OnQueenBundleLoaded);
        }
        else {
            loader.LoadBundle(infoVO.src, infoVO.version, OnQueenBundleLoaded);
        }

        
    }

    private void OnQueenBundleLoaded(BundleLoader.LoadInfo loadInfo) {
        if (loadInfo.code == LoadInfoCode.SUCCESS) {
            BuidlQueenBody(loadInfo.bundle);
            // Unload(false) releases the bundle after the body is instantiated and leaves the new
            // instance intact.
            loadInfo.bundle.Unload(false);
            loadInfo = null;
            curBundleInfo = null;
        }
        else {
            Debug.Log("Load Queen Bundle Error: " + curBundleInfo.bundleName);
        }
    }

    private void BuidlQueenBody(AssetBundle bundle) {
        Object src = bundle.Load(queenId.ToString());
        if (src == null) {
            Debug.Log("Can't Find Queen: " + queenId);
            return;
        }

        // The placeholder's rotation carries over to the new body, which also takes the name Body.
        Quaternion rotation = curBuildQueen.bodyObject.transform.localRotation;
        Destroy(curBuildQueen.bodyObject);

        GameObject queenObject = Instantiate(src) as GameObject;
        queenObject.name = "Body";
        curBuildQueen.bodyObject = queenObject;
        SetQueenOutLine(queenObject);
        queenObject.transform.parent = curBuildQueen.gameObject.transform;
        queenObject.transform.localPosition = Vector3.zero;
        queenObject.transform.localScale = Vector3.one;
        queenObject.transform.localRotation = rotation;
    }

    private void SetQueenOutLine(GameObject obj) {
        SetCharacterBodyOutLine(obj, OUTLINE_WIDTH_QUEEN);
    }

}
