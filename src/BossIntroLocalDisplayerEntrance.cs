/*
 * Loads two asset bundles in turn from the raw bytes of TextAsset fields: first the intro bundle,
 * then, from its callback, the monster bundle. onBundleLoaded holds a single pending callback, so
 * starting a second load before the first ends replaces it. The coroutine waits for
 * CreateFromMemory and calls the callback only when a bundle results; otherwise it logs an error.
 */
using UnityEngine;
using System.Collections;

public class BossIntroLocalDisplayerEntrance : MonoBehaviour {

	public UnityEngine.Object introBundleObject;
	public UnityEngine.Object monsterBundleObject;

	public delegate void OnLocalBundleLoadedHandler(AssetBundle bundle);

	private OnLocalBundleLoadedHandler onBundleLoaded;

	private void Start()
	{
	}

	private void Init()
	{
	}

	private void LoadIntroBundle()
	{
		// A field that is not a TextAsset is skipped without a log, and the chain stops there.
		TextAsset ta = introBundleObject as TextAsset;
		if(ta != null) {
			Debug.Log(">>>>>> Lock Intro Assets: " + ta);
			StartLoadTABundle(ta, new OnLocalBundleLoadedHandler(OnIntroBundleLoaded));
		}
	}

	private void OnIntroBundleLoaded(AssetBundle bundle)
	{
		LoadMonsterBundle();
	}

	private void LoadMonsterBundle()
	{
		TextAsset ta = monsterBundleObject as TextAsset;
		if(ta != null) {
			Debug.Log(">>>>>> Lock Intro Assets: " + ta);
			StartLoadTABundle(ta, new OnLocalBundleLoadedHandler(OnMonsterBundleLoaded));
		}
	}

	private void OnMonsterBundleLoaded(AssetBundle bundle)
	{
	}

	private void StartLoadTABundle(TextAsset ta, OnLocalBundleLoadedHandler callback)
	{
		onBundleLoaded = callback;
		StartCoroutine("LoadingTABundle", ta);
	}

	IEnumerator LoadingTABundle(TextAsset ta)
	{
		var acr = AssetBundle.CreateFromMemory(ta.bytes);
		yield return acr;
		if(acr.assetBundle != null) {
			if(onBundleLoaded != null) {
				onBundleLoaded.Invoke(acr.assetBundle);
			}
		} else {
			UnityEngine.Debug.LogError("Read Local Assets fail!!");
		}
	}
}
