/*
 * Loading screen with a progress label, a random role picture and an optional random tip. Setting
 * Progress stores the value and redraws the label through Loading. In autoProgress mode, Loading
 * starts a coroutine that cycles the title through zero to three dots every 0.5 seconds; otherwise
 * it shows the title followed by a rounded percentage. Open stops running coroutines and resets
 * progress to 0 before drawing.
 */
using UnityEngine;
using System.Collections;

public class UILoading : UIContainer {
	public GameObject mainObject;
	public UILabel progressLab;
	
	public UILabel titleLab;
	public UILabel contentLab;
	public UITexture roleTex;
	
	public string titleStr;
	private float progress = 0;
	public float Progress {
		get {
			return progress;
		} set {
			progress = value;
			Loading();
		}
	}
	public bool autoProgress = false;
	
	public bool isBackground = false;
	
	private string progressStr;
	private string progressNameStr;
	private string progressLoadingTxt;
	
	public bool changeTips = false;
	
	void Awake(){
		Init();
		if (isBackground) {
			coverObject.GetComponent<CoverView>().RemoveAtlas();
		}
	}
	
	public override void Open() {
		base.Open();
		
		StopAllCoroutines();
		progress = 0;
		// A titleStr other than the empty string replaces the localized default title.
		if (titleStr != string.Empty) {
			progressNameStr = titleStr;
		} else {
			progressNameStr = L("labLoading");
		}
		
		if (isBackground) {
			mainObject.SetActive(true);
		} else {
			mainObject.SetActive(false);
		}
		
		if (roleTex.mainTexture == null) {
			// The integer Random.Range excludes its upper bound, so the index is 1, 2 or 3; a
			// picture is chosen only while mainTexture is still empty.
			int index = Random.Range(1, 4);
			roleTex.mainTexture = Resources.Load("Texture/Role/" + index) as Texture2D;
		}
		
		UpdateData();
		
		Loading();

	}
	
	public override void Closed() {
		StopAllCoroutines();
		base.Closed();
	}
	
	public override void UpdateData() {
		base.UpdateData();
		
		if (changeTips) {
			if (GameConfig.tipsList != null && GameConfig.tipsList.Count > 0) {
				TipsVO tipsVO = GameConfig.tipsList[Random.Range(0, GameConfig.tipsList.Count)];
				titleLab.text = tipsVO.Title;
				contentLab.text = tipsVO.Content;
			}
		}
	}
	
	public void Loading() {
		// Stopping first keeps a single dot animation running when Loading is called repeatedly;
		// stopping by name matches the string-based StartCoroutine.
		StopCoroutine("AnimationLoading");
		
		if (autoProgress) {
			StartCoroutine("AnimationLoading");
			progressLoadingTxt = progressNameStr + "...";
		} else {
			// For example, progress 0.456 gives 45.6, which Convert.ToInt32 rounds to 46, so the
			// label reads the title followed by " 46%".
			progressLoadingTxt = progressNameStr + " " +  System.Convert.ToInt32(progress * 100.0f) + "%";
		}
		
		progressLab.text = progressLoadingTxt;
	} 
	
	private IEnumerator AnimationLoading() {
		while (true) {
			progressLab.text = progressNameStr;
			yield return new WaitForSeconds(0.5f);
			progressLab.text = progressNameStr + ".";
			yield return new WaitForSeconds(0.5f);
			progressLab.text = progressNameStr + "..";
			yield return new WaitForSeconds(0.5f);
			progressLab.text = progressNameStr + "...";
			yield return new WaitForSeconds(0.5f);
		}
	}
}
