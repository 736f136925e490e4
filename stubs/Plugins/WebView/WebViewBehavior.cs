// Stands in for the Kogarasi.WebView plug-in's WebViewBehavior. There is no web view on this
// machine: a URL asked for is not loaded (the log says so), and the next frame the callback (if any) hears that it
// failed; showing, hiding and placing the (absent) view do nothing. Written from the callers in src/
// (src/WebViewController.cs).
using UnityEngine;

namespace Kogarasi.WebView
{
    public class WebViewBehavior : MonoBehaviour
    {
        IWebViewCallback callback;
        string pendingUrl;

        public void LoadURL(string url)
        {
            Debug.Log("[web view] no web view: " + url + " is not loaded");
            pendingUrl = url;
        }

        public void SetVisibility(bool visibility)
        {
        }

        public void SetMargins(int left, int top, int right, int bottom)
        {
        }

        public void setCallback(IWebViewCallback callback)
        {
            this.callback = callback;
        }

        void Update()
        {
            if (pendingUrl == null)
            {
                return;
            }
            string url = pendingUrl;
            pendingUrl = null;
            if (callback != null)
            {
                callback.onLoadFail(url);
            }
        }
    }
}
