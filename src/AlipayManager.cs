/*
 * Singleton that picks a platform payment backend, passes it the account settings, forwards order
 * strings and routes the '#'-separated reply to the caller's callback. Init creates the manager's
 * GameObject on first use and creates an Alipay_Android only on Android. Pay initializes lazily
 * and keeps the callback in a static field for OnResponse.
 */
using System;
using UnityEngine;

public class AlipayManager : MonoBehaviour
{
    public const string INSTANCE_NAME = "AlipayManager";

    public const char DELIMITER = '#';

    private IAlipay alipay = null;
    private static AlipayManager instance;
    public static AlipayManager Instance
    {
        get {
            if (instance == null) {
                GameObject go = new GameObject (INSTANCE_NAME);
                instance = go.AddComponent<AlipayManager> ();
            }
            return instance;
        }
    }

    private static bool initFlag = false;
    private static OnPayCallbackHandler onPayCallback;

    public delegate void OnPayCallbackHandler (int code, string info);

    public static void Init ()
    {
        Instance.InitManager ();
    }

    public static void Pay (AlipayProduct product, OnPayCallbackHandler callback)
    {
        if (!initFlag) {
            Init ();
        }

        // On platforms other than Android no backend exists, so Pay logs and returns without
        // calling the callback.
        if (!initFlag || Instance.alipay == null) {
            Debug.Log (">>>>>> Alipay init failed !! ");
            return;
        }

        // Static and overwritten on every call, so only the latest Pay's callback receives a
        // reply.
        onPayCallback = callback;

        // project: orderId#price#subject#body
        Instance.alipay.Pay (product.payInfo);
    }

    void InitManager ()
    {
        initFlag = false;
        alipay = null;

        if (Application.platform == RuntimePlatform.Android) {
            alipay = new Alipay_Android ();
        }

        if (alipay != null) {
            alipay.Init (getUserInfoString ());
            initFlag = true;
        }
    }

    void OnResponse (string message)
    {
        // Expects "code#info", e.g. "9000#done" gives code 9000 and info "done"; int.Parse throws
        // if the first part is not numeric.
        string[] pair = message.Split (DELIMITER);
        int code = int.Parse (pair [0]);
        string info = pair [1];
        if (onPayCallback != null) {
            onPayCallback (code, info);
        }
    }

    string getUserInfoString ()
    {
        string info = string.Empty;
        // Field order is PARTNER#SELLER#PUBLIC#PRIVATE#SERVER, which differs from the declaration
        // order in AlipayKeys.
        info += AlipayKeys.PARTNER + DELIMITER;
        info += AlipayKeys.SELLER + DELIMITER;
        info += AlipayKeys.PUBLIC + DELIMITER;
        info += AlipayKeys.PRIVATE + DELIMITER;
        info += AlipayKeys.SERVER;
        return info;
    }
}
