// Stands in for the Kogarasi.WebView plug-in's callback interface, implemented by the game's
// WebViewCallbackTest (src/WebViewController.cs).
namespace Kogarasi.WebView
{
    public interface IWebViewCallback
    {
        void onLoadFail(string url);
    }
}
