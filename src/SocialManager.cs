/*
 * Shares game posts to Weibo and Weixin. Init runs only on iPhone and Android: it copies the app
 * icons from Entrance, keeps them as PNG bytes, writes them to files and registers with
 * WeixinManager. With no picture URL, each post method attaches a default icon plus a tag and a
 * link. With a URL, a coroutine downloads the picture, and the default post is sent if the
 * download fails.
 */
using UnityEngine;
using System.Collections;
using System.Text;
using weibo4net.Core;
using weibo4net.Entities;
using weibo4net.Request;

public class SocialManager : MonoBehaviour {
    private static SocialManager instance;

    public bool isInit = false;
    public bool initWeixin = false;
    public Texture2D iconTex;
    public byte[] iconByte;
    public Texture2D iconLargeTex;
    public byte[] iconLargeByte;

    public OpenPlatformBase.CallBack weiboCallBack;
    public WeixinManager.OnRespHandler weixinCallBack;

    /// <summary>
    /// Created lazily by attaching to the existing object named Main rather than making a new one.
    /// </summary>
    public static SocialManager Instance {
        get {
            if (instance == null) {
                GameObject _object = GameObject.Find("Main");
                instance = _object.AddComponent<SocialManager>();
            }
            return instance;
        }
    }

    public bool WeiboIsBind {
        get {
            return SinaWeibo.instance.IsBinded;
        }
    }

    /// <summary>
    /// 初始化
    /// </summary>
    public void Init() {
        if (Application.platform == RuntimePlatform.IPhonePlayer || Application.platform == RuntimePlatform.Android) {
            if (Entrance.Instance.iconTex != null) {
                SocialManager.instance.iconTex = Entrance.Instance.iconTex;
                SocialManager.instance.iconByte = SocialManager.instance.iconTex.EncodeToPNG();
                UFile.WriteFile(Entrance.Instance.iconTex.EncodeToPNG(), "icon", "png", string.Empty);
                // isInit becomes true when either icon is present.
                isInit = true;
            }
            if (Entrance.Instance.iconLargeTex != null) {
                SocialManager.instance.iconLargeTex = Entrance.Instance.iconLargeTex;
                SocialManager.instance.iconLargeByte = SocialManager.instance.iconLargeTex.EncodeToPNG();
                UFile.WriteFile(Entrance.Instance.iconLargeTex.EncodeToPNG(), "icon_l", "png", string.Empty);
                isInit = true;
            }
            // weixinCallBack is passed by value here, so it must be assigned before Init; the
            // result in initWeixin gates WeixinPostMessage.
            initWeixin = WeixinManager.Init("YOUR_WEIXIN_APP_ID", weixinCallBack);
        }
    }

    private string ByteArrayToString(byte[] byteArray) {
        return System.Text.Encoding.Default.GetString(byteArray);
    }

    /// <summary>
    /// 发送微博
    /// </summary>
    public void WeiboPostMessage(string content, string picUrl = null) {
        if (SinaWeibo.instance.IsBinded) {
            // The current weiboCallBack is handed to SinaWeibo on each post, so a change takes
            // effect on the next post.
            SinaWeibo.instance.OnCallBack = weiboCallBack;

            if (string.IsNullOrEmpty(picUrl)) {
                content += "@ExampleGame官方微博 http://m.game-site.example";
                // The tag and link are appended only on this default-icon path; a post with a
                // downloaded picture keeps content as given.
                SinaWeibo.instance.ShareWithImage(content, iconLargeTex.EncodeToPNG());
            }
            else {
                StartCoroutine(WeiboPostMessageByWWWImage(content, picUrl));
            }
        }
        else {
            // When unbound the message is not posted; only authorization starts, so the caller has
            // to post again afterwards.
            SinaWeibo.instance.Authorize();
        }
    }

    IEnumerator WeiboPostMessageByWWWImage(string content, string picUrl) {
        WWW www = new WWW(picUrl);
        yield return www;

        if (string.IsNullOrEmpty(www.error) && www.texture != null) {
            SinaWeibo.instance.ShareWithImage(content, www.texture.EncodeToPNG());
        }
        else {
            // A failed download calls WeiboPostMessage again with no URL, so the post goes out
            // with the large icon and the tag instead.
            WeiboPostMessage(content, null);
        }
    }

    /// <summary>
    /// 发送微信
    /// </summary>
    public void WeixinPostMessage(string content, string picUrl = null) {
        if (initWeixin) {

            WeixinManager.Instance.onResp = weixinCallBack;
            if (string.IsNullOrEmpty(picUrl)) {

                content += "@ExampleGame官方微信 http://m.game-site.example";
                // Uses the small icon bytes from Init, while the Weibo path encodes iconLargeTex;
                // content serves as both title and description.
                WeixinManager.SendLinkWithImageData("http://m.game-site.example", iconByte, content, content);
            }
            else {
                StartCoroutine(WeixinPostMessageByWWWImage(content, picUrl));
            }
        }
        else {
            Debug.Log(">>>>>> Weixin didn't init yet");
        }
    }

    IEnumerator WeixinPostMessageByWWWImage(string content, string picUrl) {
        WWW www = new WWW(picUrl);
        yield return www;
        
        if (string.IsNullOrEmpty(www.error) && www.texture != null) {
            WeixinManager.SendLinkWithImageData("http://m.game-site.example", www.texture.EncodeToPNG(), content, content);
        }
        else {
            WeixinPostMessage(content, null);
        }
    }
}
