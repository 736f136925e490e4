/*
 * Demo MonoBehaviour that sets the payment callback address, initializes AlipayManager in Start,
 * and draws an IMGUI button that pays for a fixed test product. The pay result comes back through
 * OnPayCallback, which stores it in logText for OnGUI to show on the next repaint.
 */
using System;
using UnityEngine;

public class AlipayDemoEntrance : MonoBehaviour
{
    string logText = string.Empty;
    // The test server's base URL ("http://host:port/"); when set, Config.ServerUrl takes it in place of the fixed hosts.
    public string serverUrl;

    // Use this for initialization
    void Start ()
    {
        // Set server callback
        Config.ServerUrl = serverUrl;
        // Must run before AlipayManager.Init, which reads AlipayKeys.SERVER into its init string.
        AlipayKeys.SERVER = Config.OnServer ("http://203.0.113.10/alipay/callback.php");

        // Alipay init
        AlipayManager.Init ();
    }

    void OnGUI ()
    {
        GUILayout.Space (20f);
        GUILayout.Label ("-----------------Alipay Demo-------------------");
        GUILayout.Space (20f);
        GUILayout.Label (logText);
        GUILayout.Space (20f);

        GUILayout.Space (20f);
        if (BriroVo.GUIButtonWithName ("AliPay")) {
            AlipayManager.Pay (GetFakeProduct (), new AlipayManager.OnPayCallbackHandler (OnPayCallback));
        }
    }

    string GetNewOrderID ()
    {
        string id = DateTime.Now.ToString ("MMddHHmmss");
        int rd = UnityEngine.Random.Range (1000, int.MaxValue);
        // Ten date digits, a dash and a 4-to-10-digit random number make 15 to 21 characters, so
        // cutting to 15 never overruns; e.g. "1212093015-48213" becomes "1212093015-4821".
        id = (id + "-" + rd).Substring (0, 15);

        return id;
    }

    AlipayProduct GetFakeProduct ()
    {
        return new AlipayProduct () {
            orderId = GetNewOrderID (),
            price = 0.01f,
            subject = "双12特惠道具《法师的魔导书》： 坚固耐用, 分量只相当于一块板砖, 体积只当于一块板砖, 攻击力也只当于一块板砖, 使用方法简单易学, 老幼皆可快速上手!!",
            body = "Unity-TestProduct-001",
        };
    }

    void OnPayCallback (int code, string info)
    {
        Debug.Log ("Pay Code: " + code);
        logText = ">>> Get Code: [" + code + "]: " + info;
    }
}
