/*
 * Base behaviour for UI panels. Init sets up a virtual screen 768 units high, binds child anchors
 * to the GUI camera and localizes child labels. The other members are helpers for subclasses: they
 * route button taps back to this panel by method name, raise alerts and confirms through
 * GUIController, spawn UI particle effects and restart the game. Overrides of Init, Open,
 * UpdateData and Closed call the base versions.
 */
using UnityEngine;
using KGFUtils.Settings;

public class UIElement : UBehaviour
{
    public enum AlertType
    {
        None,
        ServerError
    }

    [HideInInspector]
    public float iScreenHeight;

    [HideInInspector]
    public float iScreenWidth;

    [HideInInspector]
    public float iScreenRate;

    /// <summary>
    /// Set at the end of the first Init, so non-English labels are shrunk to 0.8 scale only once
    /// per instance even if Init runs again; the shrink multiplies the current scale, so repeating
    /// it would shrink them further.
    /// </summary>
    private bool hasChangeFontSize;


    /// <summary>
    /// GUI初始化
    /// </summary>
    public virtual void Init()
    {
        // 初始化UI坐标平面
        iScreenHeight = 768f;
        // Width keeps the screen's aspect ratio at the fixed 768 height, e.g. a 1920x1080 screen
        // gives 1920/1080*768 ≈ 1365.3, and iScreenRate becomes 768/1080 ≈ 0.711 units per pixel.
        iScreenWidth = (float)Screen.width / Screen.height * iScreenHeight;

        iScreenRate = iScreenHeight / Screen.height;

        // 锚点初始化
        UIAnchor[] anchors = gameObject.GetComponentsInChildren<UIAnchor>();
        foreach (UIAnchor anchor in anchors)
        {
            anchor.uiCamera = Global.GUICamera;
            anchor.transform.localPosition = Vector3.zero;
        }

        UILabel[] lables = gameObject.GetComponentsInChildren<UILabel>();
        foreach (UILabel lable in lables)
        {
            //多语言判断
            if (Lang.CurrentLang != Lang.Language.EN)
            {
                if (!hasChangeFontSize)
                {
                    lable.transform.localScale *= 0.8f;
                }

                
                // Fonts are matched by name and swapped for the instances held by Entrance; a
                // label whose font has none of the three names keeps its font.
                if (lable.font.name == "FontOuter")
                {
                    lable.font = Entrance.Instance.FontOuter;
                }
                if (lable.font.name == "FontMain")
                {
                    lable.font = Entrance.Instance.FontMain;
                }
                if (lable.font.name == "FontButton")
                {
                    lable.font = Entrance.Instance.FontButton;
                }
            }

            //多语言文本
            if (lable.text.Length > 0 && lable.text.Substring(0, 1) == "#")
            {
                // A leading '#' marks the rest of the text as a language key, e.g. '#title'
                // becomes Lang.Get("title"); the length check skips empty text.
                lable.text = Lang.Get(lable.text.Substring(1));
            }
        }

        hasChangeFontSize = true;
     }


    /// <summary>
    /// Open
    /// </summary>
    public virtual void Open()
    {
    }

    /// <summary>
    /// Closed
    /// </summary>
    public virtual void Closed()
    {
        // Stops coroutines and Invoke calls started on this behaviour, so none run after the panel
        // closes.
        StopAllCoroutines();
        CancelInvoke();
    }


    /// <summary>
    /// Update Data
    /// </summary>
    public virtual void UpdateData()
    {
    }

    protected virtual void AddButtonMessage(GameObject target, string method)
    {
        // An existing UIButtonMessage is reused, so calling this again only retargets it to this
        // panel and the new method name.
        UIButtonMessage buttonMessage = target.GetComponent<UIButtonMessage>();

        if (buttonMessage == null)
        {
            buttonMessage = target.AddComponent<UIButtonMessage>();
        }

        buttonMessage.target = gameObject;
        buttonMessage.functionName = method;

        // Sound is set up only the first time: once a UIButtonAudio exists, later calls keep its
        // clip even if the method changes, and any UIButtonSound is destroyed in favour of it.
        if (target.GetComponent<UIButtonAudio>() == null)
        {
            UIButtonSound uibs = target.GetComponent<UIButtonSound>();

            if (uibs != null)
                GameObject.Destroy(uibs);

            UIButtonAudio uiba = target.AddComponent<UIButtonAudio>();
            AudioClip audio = null;

            // The close clip is chosen only for the method name OnCloseTap; any other name gets
            // the click clip.
            if (method == "OnCloseTap")
            {
                audio = Resources.Load("Audio/Sound/UI/02 Close") as AudioClip;
            }
            else
            {
                audio = Resources.Load("Audio/Sound/UI/01 Click") as AudioClip;
            }

            uiba.audioClip = audio;
        }
    }

    protected virtual void RemoveButtonMessage(GameObject target)
    {
        UIButtonMessage buttonMessage = target.GetComponent<UIButtonMessage>();

        if (buttonMessage != null)
        {
            // Only tap routing is removed; the UIButtonAudio stays, so a later AddButtonMessage
            // re-enables the button without adding sound again.
            GameObject.Destroy (buttonMessage);
        }
    }

    /// <summary>
    /// Raises the tween end event.
    /// </summary>
    /// <param name="tweener">Tweener.</param>
    protected virtual void OnTweenerEnd(UITweener tweener)
    {
        Destroy(tweener);
    }

    /// <summary>
    /// 判断是否在tween
    /// </summary>
    /// <returns><c>true</c>, if tween was ised, <c>false</c> otherwise.</returns>
    /// <param name="target">Target.</param>
    protected bool IsTween(GameObject target)
    {
        TweenPosition tweener = target.GetComponent<TweenPosition>();

        // Only an enabled TweenPosition counts; other tween types, or a disabled or missing
        // TweenPosition, return false.
        if (tweener != null && tweener.enabled)
            return true;

        return false;
    }

    public void Alert(AlertType type, object result)
    {
        switch (type)
        {
            case AlertType.None:
                // A null result throws here on ToString.
                Alert(result.ToString());
                break;
            case AlertType.ServerError:
                APIInfo info = (APIInfo)result;
                Debug.Log("Server Error [code] " + info.code + "  [msg]" + info.msg);
                // The Windows editor shows the raw code and message. Android and iPhone show
                // localized text and reload the game when its button is tapped. Other platforms
                // only log.
                switch (Application.platform)
                {
                    case RuntimePlatform.WindowsEditor:
                        Alert("Server Error\n[code]\n" + info.code + " \n[msg]\n" + info.msg);
                        break;
                    case RuntimePlatform.Android:
                    case RuntimePlatform.IPhonePlayer:
                        Alert(L("alertServerError"), Reload);
                        break;
                }
                break;
        }
    }

    public void Alert(string info)
    {
        GUIController.Instance.Alert(info);
    }

    public void Alert(string info, GUIController.BtnCallBack callback)
    {
        GUIController.Instance.Alert(info, callback);
    }

    public void AlertTip(string info)
    {
        GUIController.Instance.AlertTip(info,false);
    }

    /// <summary>
    /// 确认弹出框
    /// </summary>
    /// <param name="info">Info.</param>
    /// <param name="okCallBack">Ok call back.</param>
    protected void Confirm(string info,GUIController.ConfirmDelegate okCallBack)
    {
        GUIController.Instance.Confirm(info,okCallBack,null,string.Empty,string.Empty);
    }

    /// <summary>
    /// 确认弹出框
    /// </summary>
    /// <param name="info">Info.</param>
    /// <param name="okCallBack">Ok call back.</param>
    /// <param name="cancelCallBack">Cancel call back.</param>
    protected void Confirm(string info,GUIController.ConfirmDelegate okCallBack,GUIController.BtnCallBack cancelCallBack)
    {
        GUIController.Instance.Confirm(info,okCallBack,cancelCallBack,string.Empty,string.Empty);
    }

    /// <summary>
    /// Particle effect
    /// </summary>
    /// <param name="pName">P name.</param>
    protected GameObject ParticleEffect(string pName)
    {
        GameObject effect = CreateGameObject("Effect/UI/" + pName);
        // Scale is saved before reparenting because assigning Transform.parent keeps the world
        // transform, which changes localScale under the root; it is restored afterwards.
        Vector3 oldScale = effect.transform.localScale;
        effect.transform.parent = UIGameRoot.Root();
        // The prefab's own world position is reused as its local position under the UI root.
        effect.transform.localPosition = effect.transform.position;
        effect.transform.localScale = oldScale;
        return effect;
    }

    /// <summary>
    /// Particle effect
    /// </summary>
    /// <param name="pName">P name.</param>
    /// <param name="position">Position.</param>
    protected void ParticleEffect(string pName,Vector3 position)
    {
        GameObject effect =CreateGameObject("Effect/UI/" + pName);
        Vector3 oldScale = effect.transform.localScale;
        effect.transform.parent = UIGameRoot.Root();
        effect.transform.localPosition = position;
        effect.transform.localScale = oldScale;
    }

    /// <summary>
    /// Particles the effect.
    /// </summary>
    /// <param name="pName">P name.</param>
    /// <param name="position">Position.</param>
    /// <param name="destoryTime">Destory time.</param>
    protected void ParticleEffect(string pName, Vector3 position,float destoryTime)
    {
        GameObject effect = CreateGameObject("Effect/UI/" + pName);
        Vector3 oldScale = effect.transform.localScale;
        effect.transform.parent = UIGameRoot.Root();
        effect.transform.localPosition = position;
        effect.transform.localScale = oldScale;
        // A DelayDestroy already on the prefab is reused, and its delay is overwritten with
        // destoryTime.
        DelayDestroy dd = effect.GetComponent<DelayDestroy>();
        if (dd == null)
            dd = effect.AddComponent<DelayDestroy>();
        dd.delayTIme = destoryTime;
    }

    /// <summary>
    /// 重新启动版本
    /// </summary>
    protected void Reload(object obj)
    {
        GameController.Instance.Reload(null);
    }
}
