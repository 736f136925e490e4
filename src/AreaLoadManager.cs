/*
 * Singleton that runs one AreaBundleLoader per area id and keeps stopped loaders in a pool for
 * reuse. LoadAreaBundlesById stops any loader already running for the id, takes one from the pool
 * or creates one, starts it and records it in the dictionary. The stop methods halt loaders and
 * push them back into the pool queue. Instance creates the host object and calls Init on first
 * access, so the dictionary and queue exist before any other call.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class AreaLoadManager : MonoBehaviour
{
	private const string INSTANCE_NAME="AreaLoadManager";
	
	private Dictionary<int, AreaBundleLoader> areaLoaderList;
	
	private Queue<AreaBundleLoader> loaderCache;
	
	private static AreaLoadManager instance;
	public static AreaLoadManager Instance{
		get{
			if(instance == null){
				GameObject go = new GameObject(INSTANCE_NAME);
				instance = go.AddComponent<AreaLoadManager>();
				instance.Init();
			}
			return instance;	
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
	
	private Transform cache;
	
	public Transform Parent{
		get{
			return TF.parent;
		}
		 
		set{
			TF.parent = value;
			TF.localPosition = Vector3.zero;
		}	
	}
	
	public void LoadAreaBundlesById(int areaId, BundleManager.OnLoadQueueOverHandler onLoadOver, BundleManager.OnLoadingProgressHandler onLoading = null){
		StopLoaderByAreaId(areaId);
		// A loader taken from the pool is moved under this object; a newly created one stays where
		// AreaBundleLoader.GetLoader put it.
		AreaBundleLoader loader = GetLoader();
		loader.name = areaId.ToString();
		// Loading starts before the loader is registered; any loader already registered for the
		// same area id is stopped first.
		loader.StartLoadBundlesById(areaId, onLoadOver, onLoading);
		
		// Dictionary.Add throws on a duplicate key; the StopLoaderByAreaId call above has already
		// removed any entry for this id.
		AddLoaderByAreaId(areaId, loader);
	}
	
	public void StopAllLoaders(){
		// stop
		foreach(KeyValuePair<int, AreaBundleLoader> loader in areaLoaderList){
			AreaBundleLoader onLoader = loader.Value;
			if(onLoader != null){
                onLoader.StopLoadBundles ();
				SaveLoader(onLoader);
			}		
		}
		// clear the loader dictionary
		areaLoaderList.Clear();
	}
	
	public void StopLoaderByAreaId(int areaId){
		AreaBundleLoader loader = GetLoaderByAreaId(areaId);
		if(loader != null){
			loader.StopLoadBundles();
			SaveLoader(loader);
		}
		
		// Remove does nothing when the id has no entry.
		areaLoaderList.Remove(areaId);
	}
	
	private void Init(){		
		areaLoaderList = new Dictionary<int, AreaBundleLoader>();
		loaderCache = new Queue<AreaBundleLoader>();
		
		GameObject go = new GameObject("cache");
		cache = go.transform;
		cache.parent =TF;
	}
	
	private AreaBundleLoader GetLoader(){
		if(loaderCache.Count > 0){
			AreaBundleLoader loader = loaderCache.Dequeue();
			loader.Parent = TF;
			return loader;
		}
		
		return AreaBundleLoader.GetLoader();
	}
	
	private void SaveLoader(AreaBundleLoader loader){
		loaderCache.Enqueue(loader);
	}
	
	
	private void AddLoaderByAreaId(int areaId, AreaBundleLoader loader){
		areaLoaderList.Add(areaId, loader);	
	}
	
	private AreaBundleLoader GetLoaderByAreaId(int areaId){
		if(areaLoaderList.ContainsKey(areaId)){
			return areaLoaderList[areaId];	
		}
		return null;
	}
	
	private void RemoveAreaLoader(int areaId){
		if(areaLoaderList.ContainsKey(areaId)){
			AreaBundleLoader loader = areaLoaderList[areaId];
			
			// Dispose clears the loader's id, callbacks and retry state, so the pooled loader
			// carries none of them into its next area.
			loader.Dispose();
			
			// skip destroy, use it again
			SaveLoader(loader);
			
			areaLoaderList[areaId] = null;
			areaLoaderList.Remove(areaId);
		}
	}
}
