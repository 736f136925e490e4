/*
 * Shows one user mission as a list row cloned from a Resources prefab and filled from a
 * UserMissionVO. Init blanks the row and routes both buttons to this component's handlers. SetView
 * then uses the progress ratio to choose a layout. An unfinished mission shows a progress icon
 * and, if skipable, a priced skip button. A finished one shows a complete icon and a finish
 * button. Clicks report the row's index through onCompelet or onSkip, which the owner assigns.
 */
using UnityEngine;

public class UIMissionContentPanel : UIElement {

	private const string PREFAB_PATH = "Prefab/UI/UIMissionContentPanel";

	/// <summary>
	/// Prefab loaded on the first CreateInstance call and shared by every later instance of this
	/// class.
	/// </summary>
	private static Object src;

	/// <summary>
	/// Value passed to onCompelet and onSkip; the owner sets it, and SetView never changes it.
	/// </summary>
	public int index;
	public UISprite missionIcon;
	public GameObject progressIcon;
	public GameObject completeIcon;
	public UILabel missionTitleLabel;

	public UIButtonMessage btnFinish;

	public UIButtonMessage btnSkip;

	/// <summary>
	/// Only SetContentTest assigns this, so until then SetButtonEnabled does nothing.
	/// </summary>
	private UIButtonMessage curBtn = null;

	public UISprite rewardIconItem;
	public UILabel rewardNumberLabel;

	public GameObject skipPricePop;
	public UILabel skipTKNumLabel;
	
	public UIScrollBar progressBar;
	public UILabel progressLabel;

	public UserMissionVO contentVo;

	public delegate void OnCompleteHandler(int index);
	public OnCompleteHandler onCompelet;

	public delegate void OnSkipHandler(int index);
	public OnSkipHandler onSkip;

	#region basic method

	private Transform tf;
	/// <summary>
	/// Looks up the transform once and reuses the cached reference afterwards.
	/// </summary>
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
		// Reparenting through this setter also resets local scale to one and local position to
		// zero, so the row lands at its new parent's origin.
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
	/// Resources.Load runs only while the cached prefab is null; each call still instantiates a
	/// fresh copy and returns its UIMissionContentPanel component.
	/// </summary>
	public static UIMissionContentPanel CreateInstance() {
		if (src == null) {
			src = Resources.Load (PREFAB_PATH);
		}
		
		GameObject obj = GameObject.Instantiate(src) as GameObject;
		UIMissionContentPanel panel = obj.GetComponent<UIMissionContentPanel>();
		return panel;
	}


	/// <summary>
	/// UIButtonMessage sends functionName to target, so the private click handlers below are
	/// reached by message name only after this wiring has run.
	/// </summary>
	public override void Init ()
	{
		ResetAllAssets ();

		btnFinish.target = this.gameObject;
		btnFinish.functionName = "OnFinishButtonClicked";

		btnSkip.target = this.gameObject;
		btnSkip.functionName = "OnSkipButtonClicked";

	}

	/// <summary>
	/// Leaves the row blank: icons, reward, both buttons and the skip price are hidden, and
	/// progress 0 also hides the bar foreground.
	/// </summary>
	private void ResetAllAssets(){
		completeIcon.SetActive (false);
		progressIcon.SetActive (false);
		rewardIconItem.gameObject.SetActive (false);
		rewardNumberLabel.text = string.Empty;
		
		// Reset buttons to be hiden
		btnFinish.gameObject.SetActive (false);
		btnSkip.gameObject.SetActive (false);
		skipPricePop.SetActive (false);
		
		// Set pregress bar & lable
		SetPrecent (0);
	}

	public void SetButtonEnabled(bool flag){
		if (curBtn != null) {
			curBtn.enabled = flag;
		}
	}

	public void SetView(UserMissionVO vo){
		contentVo = vo;

		SetMissionIcon (vo.missionId);

		missionTitleLabel.text = vo.Mission.Description;

		// The cast makes the division fractional, so 3 of 4 gives 0.75 instead of the integer
		// result 0.
		float progress = (float)vo.currentProgress / vo.totalProgress;

		SetPrecent (progress);


		// Below 1 the mission is still running; 1 or more, e.g. 5 of 4, takes the completed
		// branch.
		if (progress < 1) {
			progressIcon.SetActive(true);
			completeIcon.SetActive(false);

			btnFinish.gameObject.SetActive (false);


			if (vo.skipable) {
				// show skip button << if this mission type is skipable >>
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
		}
		
		// The reward is filled after either branch, so it shows for running and completed missions
		// alike.
		SetRewardItemIcon(vo.Mission.RewardId);
		rewardNumberLabel.text = "x" + vo.Mission.RewardAmount;
		rewardNumberLabel.gameObject.SetActive (true);
	}
	
	/// <summary>
	/// Test fill that names the row by its index, shows the skip button and makes it the button
	/// SetButtonEnabled toggles.
	/// </summary>
	public void SetContentTest(){ 
		missionTitleLabel.text = "Mission" + index;
		btnSkip.gameObject.SetActive(true);

		curBtn = btnSkip;
	}


	public void SetMissionIcon(int missionId){
	}


	/// <summary>
	/// Looks up the item config by id and binds its atlas sprite; the icon is shown whether or not
	/// the bind reported success.
	/// </summary>
	public void SetRewardItemIcon(int itemId){
		ItemVO itemVO = GameConfig.GetItemById(itemId);
		Debug.Log("ItemVO: " + itemVO);
		bool flag = UFactory.BindItemAtlas(rewardIconItem, itemVO);
		
		Debug.Log(" >>>>>>>> Set Icon: " + flag);

		
		rewardIconItem.gameObject.SetActive (true);
	}

	// Pregress, 0-1
	public void SetPrecent(float pre){
		progressBar.barSize = pre;
		progressLabel.text = Mathf.CeilToInt (pre * 100f) + "%";

		if (pre == 0) {
			progressBar.foreground.gameObject.SetActive (false);
		} else {
			progressBar.foreground.gameObject.SetActive (true);
		}
	}
	
	private void ShowCompleteEffect(){
		
	}
	
	
	/// <summary>
	/// Reached by message from btnFinish after Init; with no listener assigned only the effect
	/// runs.
	/// </summary>
	private void OnFinishButtonClicked(){
		ShowCompleteEffect();
		
		if(onCompelet!=null)
			onCompelet(index);
	}



	private void OnSkipButtonClicked(){
		ShowCompleteEffect();
		
		if(onSkip!=null)
			onSkip(index);
	}
	
	#endregion
}
