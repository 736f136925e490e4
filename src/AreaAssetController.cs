using UnityEngine;

/// <summary>
/// 區域資源控制器
/// </summary>
public class AreaAssetController : UIElement {

	private static AreaAssetController instance;
	
	/// <summary>
	/// 目前下載的區域
	/// </summary>
	public int currentDownloadArea;

	public BundleManager.OnLoadQueueOverHandler loadOver;
	public BundleManager.OnLoadingProgressHandler loading;

	/// <summary>
	/// Gets the instance.
	/// </summary>
	/// <value>The instance.</value>
	public static AreaAssetController Instance {
		get {
			if (instance == null) {
				// Requires a GameObject named "Main" in the scene; otherwise this throws.
				instance = GameObject.Find("Main").AddComponent<AreaAssetController>();
			}
			
			return instance;
		}
	}

	/// <summary>
	/// 下載指定區域的資源，若下載有問題則回傳loadOver
	/// </summary>
	/// <param name="area">Area.</param>
	public bool DownloadAsset(int area, BundleManager.OnLoadQueueOverHandler loadOver = null, BundleManager.OnLoadingProgressHandler loading = null){
		// Zero means idle; while a download runs, new requests are refused and return false with
		// no callback.
		if(currentDownloadArea == 0){
			// 記錄結束時的動作
			this.loading = loading;
			this.loadOver = loadOver;
			
			currentDownloadArea = area;
			BundleManager.Instance.LoadAreaBundlesById(currentDownloadArea, LoadOver, Loading);
			return true;
		}
		return false;
	}
	
	/// <summary>
	/// 讀取中
	/// </summary>
	/// <param name="percent">Percent.</param>
	public void Loading(float percent){
		if(loading != null){
			loading(percent);
		}
	}

	/// <summary>
	/// 下載結束
	/// </summary>
	/// <param name="msg">Message.</param>
	public void LoadOver(int code, string msg, AssetBundle[] bundles){
		// Reset before the callback so the loadOver handler can start the next download.
		currentDownloadArea = 0;
		
		// Cleared before the callback so a handler that starts a new download keeps its own
		// handlers.
		BundleManager.OnLoadQueueOverHandler over = loadOver;
		loading = null;
		loadOver = null;
		
		// 回傳結束訊號
		if(over != null){
			over(code, msg, bundles);
		}
	}

}
