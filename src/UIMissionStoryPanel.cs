/*
 * Shows the current story mission in a single panel cloned from a Resources prefab and filled from
 * a UserMissionVO. Unlike the list row, it takes the icon sprite name and the reward item straight
 * from the mission data. It shows progress as raw counts and has an empty state with a localized
 * message. SetView picks an in-progress layout or a completed layout. The in-progress layout has a
 * continue marker and an optional skip button; the completed one has a finish button. Clicks pass
 * the mission id to onCompelet or onSkip, and a claim also sends an analytics event.
 */
using UnityEngine;
using System;

public class UIMissionStoryPanel : UIElement {

	private const string PREFAB_PATH = "Prefab/UI/UIMissionStoryPanel";
	
	/// <summary>
	/// Prefab loaded on first use and shared by all instances of this class.
	/// </summary>
	private static UnityEngine.Object src;

	public UISprite missionIcon;
	public GameObject progressIcon;
	public GameObject completeIcon;
	public UILabel missionInfoLabel;
	
	public UIButtonMessage btnFinish;

	public UIButtonMessage btnSkip;

	private UIButtonMessage curBtn = null;

	public UISprite rewardIconItem;
	public UILabel rewardNumberLabel;
	public GameObject rewardObject;

	public GameObject skipPricePop;
	public UILabel skipTKNumLabel;
	
	public UIScrollBar progressBar;
	public UILabel progressLabel;

	public UserMissionVO contentVo;

	public GameObject missionContinueObj;

	#region basic method

	private Transform tf;
	public Transform TF {
		get {
			if(tf==null)
				tf = base.transform;
			return tf;
		}
	}
	
	public Transform Parent {
		get {
			return this.TF.parent;
		}
		set {
			this.TF.parent = value;
			this.TF.localScale = Vector3.one;
			this.TF.localPosition = Vector3.zero;
		}
	}
	
	public bool Active {
		get {
			return this.gameObject.activeSelf;
		}
		set {
			this.gameObject.SetActive(value);
		}
	}
	
	/// <summary>
	/// Loads the prefab only while the cache is null, then returns the component of a new clone.
	/// </summary>
	public static UIMissionStoryPanel CreateInstance() {
		if (src == null) {
			src = Resources.Load (PREFAB_PATH);
		}
		
		GameObject obj = GameObject.Instantiate(src) as GameObject;
		UIMissionStoryPanel panel = obj.GetComponent<UIMissionStoryPanel>();
		return panel;
	}



	/// <summary>
	/// Hides finish, skip, skip price and continue until SetView decides, and wires both buttons to
	/// the handlers below by message name.
	/// </summary>
	public override void Init ()
	{
		base.Init();


		btnFinish.gameObject.SetActive (false);

		missionContinueObj.SetActive (false);

		btnSkip.gameObject.SetActive (false);
		skipPricePop.SetActive (false);

		btnFinish.target = this.gameObject;
		btnFinish.functionName = "OnFinishButtonClicked";

		btnSkip.target = this.gameObject;
		btnSkip.functionName = "OnSkipButtonClicked";

	}

	public void SetView(UserMissionVO vo){
		contentVo = vo;

		// Turned back on because SetViewEmpty hides the reward and the progress bar.
		rewardObject.SetActive (true);
		progressBar.gameObject.SetActive (true);

		SetMissionIcon (vo.Mission.Icon);
		
		missionInfoLabel.text = vo.Mission.Description;

		SetPrecent (vo.currentProgress, vo.totalProgress);


		// Compares the raw counts, so 4 of 4 or 5 of 4 both count as complete.
		if (vo.currentProgress < vo.totalProgress) {
			progressIcon.SetActive(true);
			completeIcon.SetActive(false);

			btnFinish.gameObject.SetActive (false);
			missionContinueObj.SetActive (true);

			if (vo.skipable) {
				// show skip button
				skipPricePop.SetActive (true);
				btnSkip.gameObject.SetActive (true);

				skipPricePop.gameObject.SetActive (true);
				skipTKNumLabel.text = "x" + vo.skipPrice;

			} else {
				skipPricePop.SetActive (false);
				btnSkip.gameObject.SetActive (false);
				Debug.Log("Mission " + vo.missionId + "can't skiped");
			}

				
		} else {
			// show finish button
			progressIcon.SetActive(false);
			completeIcon.SetActive(true);

			skipPricePop.SetActive (false);
			btnFinish.gameObject.SetActive (true);
			btnSkip.gameObject.SetActive (false);

			missionContinueObj.SetActive (false);
		}
		
		SetRewardItemIcon(vo.Mission.Reward);
		rewardNumberLabel.text = "x" + vo.Mission.RewardAmount;
		rewardNumberLabel.gameObject.SetActive (true);
	}

	
	private void SetMissionIcon(string icon){
		missionIcon.spriteName = icon;
	}
	
	/// <summary>
	/// Clamps the ratio to 0..1 for the bar while the label keeps the raw numbers, e.g. 6 and 5
	/// give a full bar labelled 6 / 5; a ratio of exactly 0 hides the foreground.
	/// </summary>
	private void SetPrecent(int finished, int total){
		float precent = (float)finished / (float)total; 
		if (precent < 0f) {
			precent = 0f;
		} else if (precent > 1f) {
			precent = 1f;
		}

		progressBar.barSize = precent;
		progressLabel.text = finished + " / " + total;

		if (precent == 0) {
			progressBar.foreground.gameObject.SetActive (false);
		} else {
			progressBar.foreground.gameObject.SetActive (true);
		}

	}

	
	
	/// <summary>
	/// The icon is shown regardless of what BindItemAtlas returns.
	/// </summary>
	private void SetRewardItemIcon(ItemVO itemVO){
		UFactory.BindItemAtlas(rewardIconItem, itemVO);
		rewardIconItem.gameObject.SetActive (true);
	}
	
	/// <summary>
	/// Hides every action, reward and progress element, resets the icon to sprite "1" and takes the
	/// text from the localization key labNoMission.
	/// </summary>
	public void SetViewEmpty() {

		btnFinish.gameObject.SetActive (false);

		btnSkip.gameObject.SetActive (false);
		skipPricePop.SetActive (false);

		rewardObject.SetActive (false);


		completeIcon.SetActive (false);
		progressIcon.SetActive (false);

		progressBar.gameObject.SetActive (false);

		missionContinueObj.SetActive (false);

		SetMissionIcon ("1");

		missionInfoLabel.text = L ("labNoMission");
	}
	
	private void ShowCompleteEffect(){
		
	}
	
	
	/// <summary>
	/// Reads contentVo.missionId, so SetView must have run first; the analytics event is sent even
	/// when no listener is assigned.
	/// </summary>
	private void OnFinishButtonClicked(){
		ShowCompleteEffect();
		
		if(onCompelet!=null)
			onCompelet(contentVo.missionId);


		// GA
		GAIState.Send("mission", "claim");


	}

	/// <summary>
	/// Also needs contentVo from SetView, since the mission id is read from it.
	/// </summary>
	private void OnSkipButtonClicked(){
		ShowCompleteEffect();
		
		if(onSkip!=null)
			onSkip(contentVo.missionId);
	}

	/// <summary>
	/// Both delegates receive the mission id rather than a position.
	/// </summary>
	public delegate void OnCompleteHandler(int missionId);
	public OnCompleteHandler onCompelet;
	
	public delegate void OnSkipHandler(int missionId);
	public OnSkipHandler onSkip;
	#endregion
}
