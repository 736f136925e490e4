/*
 * Loads every bundle listed for one area id, one at a time, starting each load from the previous
 * one's callback. StartLoadBundlesById gets the list from BundleManager. LoadNextBundle reports
 * progress and takes the next entry. LoadBundle picks a path by the entry's priority.
 * OnAreaBundleLoaded moves on after a success or retries after a failure. A full pass ends with
 * onAreaLoadOver(0, empty, null). Init must run first, because it creates the child BundleLoader;
 * GetLoader calls it.
 */
using UnityEngine;
using System.Collections.Generic;

public class AreaBundleLoader : MonoBehaviour
{
	private const string INSTANCE_NAME="AreaBundleLoader";
	
	private BundleLoader loader;
	
	public int areaId;
	
	private bool isOnLoading;
	public bool IsOnLoading{
		get{
			return isOnLoading;	
		}	
	}
	
	private Transform tf;
	public Transform TF{
		get{
			if(tf == null){
				tf = gameObject.transform;	
			}
			return tf;	
		}	
	}
	
	public Transform Parent{
		get{
			return TF.parent;
		}
		 
		set{
			TF.parent = value;
			TF.localPosition = Vector3.zero;
		}	
	}
	
	/// <summary>
	/// Creates a new GameObject with this component and its child BundleLoader; the object has no
	/// parent until Parent is set.
	/// </summary>
	public static AreaBundleLoader GetLoader(){
		GameObject go = new GameObject();
		AreaBundleLoader loader = go.AddComponent<AreaBundleLoader>();
		loader.Init();
		return loader;
	}
	
	// events
	public BundleManager.OnLoadQueueOverHandler onAreaLoadOver;
	public BundleManager.OnLoadingProgressHandler onAreaLoading;
	
	// work as a queue
	public void StartLoadBundlesById(int areaId, BundleManager.OnLoadQueueOverHandler onLoadOver, BundleManager.OnLoadingProgressHandler onLoading = null){
		this.areaId = areaId;
		this.onAreaLoadOver = onLoadOver;
		this.onAreaLoading = onLoading;
		
		bundleInfoList = BundleManager.Instance.GetBundleInfoListByAreaId(areaId);
		
		StartLoadBundles();
	}

	public void StopLoadBundles(){
		loader.StopLoad();
	}
	
	public void Dispose(){
		reloadTime = 0;
		
		areaId = 0;
		isReload = false;
		
		onAreaLoadOver = null;
		onAreaLoading = null;
		bundleInfoList.Clear();
	}
	
	private void Init(){
		// init
		loader = BundleLoader.GetLoader(string.Empty);
		loader.name = "BundleLoader";
		loader.transform.parent = TF; 
	}
	
	private List<BundleInfoVO> bundleInfoList;
	private int loadIndex;
	private int loadNum;
	
	private BundleInfoVO curBundleInfo;
	
	
	private void StartLoadBundles(){
		loadIndex = 0;
		loadNum = bundleInfoList.Count;
		
		LoadNextBundle();
	}
	
	private void LoadNextBundle(){
		if(loadIndex < loadNum){
			reloadTime = 0;
			isReload = false;
			
			if(onAreaLoading != null){
				// Progress is reported before the bundle starts, so it runs from 0 up to
				// (n-1)/n; with 4 bundles that is 0, 0.25, 0.5, 0.75, and the value 1 never
				// arrives through this callback.
				float value = (float)loadIndex/(float)loadNum;
				onAreaLoading(value);
			}
			
			LoadBundle(bundleInfoList[loadIndex]);
		}
		else{
			if(onAreaLoadOver != null){
				onAreaLoadOver(0, string.Empty, null);
			}
		}
	}
	
	/// <summary>
	/// Server entries use src, and Resources entries load from the local "Bundle/&lt;name&gt;"
	/// path. Any other priority first asks BundleManager whether the bundle is cached. Once
	/// isReload is set, every branch uses src2 instead.
	/// </summary>
	private void LoadBundle(BundleInfoVO infoVo){
		curBundleInfo = infoVo;
		
		string path;
		
		switch(infoVo.pirority){
		case BundleInfoVO.LoadPriority.Server:
			path = infoVo.src;
			if(isReload){
				path = infoVo.src2;
			}
			loader.LoadBundle(path, OnAreaBundleLoaded);
			break;
			
		case BundleInfoVO.LoadPriority.Resources:
			
			if(isReload)
			{
				path = infoVo.src2;
				loader.LoadBundle(path, infoVo.version, OnAreaBundleLoaded);
			}
			else
			{
				path = "Bundle/" + infoVo.bundleName;
				loader.LoadLocalBundle(path, OnAreaBundleLoaded);
			}
			
			break;
			
		default:
			if(BundleManager.Instance.IsBundleCached(infoVo, true)){
				// A cached bundle counts as a success without loading, so this call goes straight
				// on to the next bundle.
				SkipLoadedBundle();
				return;
			}
			
			path = infoVo.src;
			if(isReload){
				path = infoVo.src2;
			}
            
			loader.LoadBundle(path, infoVo.version, OnAreaBundleLoaded);
			break;	
		}
	}
	
	private int reloadMax = 3;
	private int reloadTime;
	private bool isReload;
	
	/// <summary>
	/// On success the bundle is freed with Unload(false), which keeps any assets already loaded
	/// from it. On failure, with reloadMax at 3, the same entry is tried up to three more times,
	/// four attempts in all. After that the error goes to onAreaLoadOver and the queue stops.
	/// </summary>
	private void OnAreaBundleLoaded(BundleLoader.LoadInfo loadInfo){
		if(loadInfo.code == 0){
			reloadTime = 0;
			isReload = false;
			
			if(loadInfo.bundle != null){
				loadInfo.bundle.Unload(false);
			}
			
			loadIndex++;
			LoadNextBundle();
		}
		else{
			if(!isReload){
				isReload = true;
			}
			if(reloadTime < reloadMax){
				reloadTime++;
				LoadBundle(curBundleInfo);
			}
			else{
				isReload = false;
				reloadTime = 0;
				OnLoadBundleFail(loadInfo.code, loadInfo.error);
			}
		}
	}
	
	private void OnLoadBundleFail(int code, string error){
		if(onAreaLoadOver != null){
			onAreaLoadOver(code, error, null);
		}
	}
	
	private void SkipLoadedBundle(){
		BundleLoader.LoadInfo obj = new BundleLoader.LoadInfo();
		obj.code = 0;
		obj.error = string.Empty;
		obj.bundle = null;
		
		OnAreaBundleLoaded(obj);	
	}
}
