/*
 * Drives a wheel of role buttons used in battle to pick the current hero. Each child sits at an
 * angle w, and the one near -0.75 radians counts as chosen: it reports back through OnChooseRole,
 * which sets currentHeroIndex and sends a debounced update_ui_role event. A drag starting with
 * finger 0 in the region below rotates the active children through MoveChilds. Releasing runs
 * ContinueMove, which lets the wheel coast and then snaps the nearest child into the slot, and a
 * tap on a child runs MoveToTarget. The number of children shown follows the battle's launch list,
 * and launching a hero removes it and re-centres the wheel on the next one.
 */
using UnityEngine;
using System.Collections;

public class UIRoleChoose : UIElement {
	public bool isNewerShowed;
	public GameObject rolesObject;
	public GameObject[] roleChildList;
	public UILabel levelLab;
	public UILabel nameLab;
	
	public GameObject arrowTipsObject;
	public GameObject arrowBtnObject;

	/// <summary>
	/// Number of children shown; equals the launch list count once UpdateData has run. MoveChilds
	/// does nothing while it is 0.
	/// </summary>
	private int activeCount;//active role

	/// <summary>
	/// True while a drag started by finger 0 inside the region is in progress.
	/// </summary>
	private bool isFingerActive;
	private Vector2 lastPos;
	/// <summary>
	/// Per-event drag delta, halved and clamped to ±10 per axis. The sum x + y is the rotation
	/// input passed to each child, and ContinueMove decays it for coasting.
	/// </summary>
	private Vector2 lastOffset;

	private int heroIndex;//current hero

	public bool roleIsShow;
	private bool fingerDown;

	/// <summary>
	/// Multipliers on each rotation step for the editor, iOS and Android; other platforms use 1.
	/// </summary>
	public float EditorMovePower = 0.5f;
	public float AndroidMovePower = 0.5f;
	public float OSMovePower = 0.5f;
	
	private bool isMovingToTarget;

	void Awake(){
		Init();
	}
	
	public override void Init ()
	{
		base.Init ();
		
		RegistEvents();

		//init ui role list

		int num = 1;
		// One slot for the player's hero, one more for a helper with a positive uid, and one per
		// follower. A helper plus two followers gives 4. Sandbox always uses 6.
		if(Global.CurrentStageInfo.helper != null && Global.CurrentStageInfo.helper.uid > 0){
			num ++;
		}
		num += Global.UserData.GetFollowerByPresence().Count;
		if(Config.isSandBox){
			num = 6;
		}
		roleChildList = new GameObject[num];
		// Starting at num/2 puts the middle child in the slot. With num = 4, children 0 to 3 get w
		// = 0.05, -0.35, -0.75 and -1.15.
		InitRoleList(num/2);

		arrowTipsObject.SetActive(false);
	}
	
	void InitRoleList(int initIndex){
		for(int i=0;i<roleChildList.Length;i++){
			GameObject childObject = roleChildList[i];
			// Only newly created children get their callbacks wired; reused ones keep theirs.
			// isChoose is reset in both branches, so the child that lands in the slot reports
			// again on UpdateData.
			if(childObject == null){
				childObject = CreateGameObject("UI/UIRoleChooseChild");
				childObject.transform.parent = rolesObject.transform;
				childObject.transform.localScale = Vector3.one * 0.6f;
				roleChildList[i] = childObject;	
				
				UIRoleChooseChild view = childObject.GetComponent<UIRoleChooseChild>();	
				view.index = i;
				view.onChoose = OnChooseRole;
				view.onTap = MoveToChild;
				view.isChoose = false;
			}else{				
				UIRoleChooseChild view = childObject.GetComponent<UIRoleChooseChild>();	
				view.index = i;
				view.isChoose = false;
			}

			// Children sit 0.4 radians apart, and the child at initIndex gets exactly -0.75.
			roleChildList[i].GetComponent<UIRoleChooseChild>().w = -0.75f + (initIndex - i) * 0.4f;
			roleChildList[i].GetComponent<UIRoleChooseChild>().UpdateData();
		}
	}
	
	public override void UpdateData ()
	{
		base.UpdateData();

		// Children are rebound only when the launch list count changes. Child i shows launch-list
		// entry i, and children beyond the count are hidden.
		if(BattleController.Instance.battleInfoVO.currentLaunchList != null && activeCount != BattleController.Instance.battleInfoVO.currentLaunchList.Count){
			activeCount = BattleController.Instance.battleInfoVO.currentLaunchList.Count;

			for(int i=0;i<roleChildList.Length;i++){
				if(i < activeCount){
					roleChildList[i].gameObject.SetActive(true);
					
					GameObject hObject = BattleController.Instance.battleInfoVO.currentLaunchList[i];

					Hero h = hObject.GetComponent<Hero>();
					
					UIRoleChooseChild view = roleChildList[i].GetComponent<UIRoleChooseChild>();					
					view.index = i;
					view.hero = h;
					view.isChoose = false;
					view.UpdateData();
					
					// The button sprite is named after the hero's heroId.
					roleChildList[i].transform.FindChild("Button/Background").GetComponent<UISprite>().spriteName = "" + h.heroId;

				}else{
					roleChildList[i].gameObject.SetActive(false);
				}
			}
		}
	}
	
	/// <summary>
	/// With the offset zeroed, ContinueMove skips coasting and only snaps the nearest child into
	/// the slot.
	/// </summary>
	public void CalibratedPosition(){
		lastOffset = Vector3.zero;
		StartCoroutine("ContinueMove");
	}
	
	/// <summary>
	/// Ends any drag and restarts the move, so a second tap retargets instead of running two moves
	/// at once.
	/// </summary>
	public void MoveToChild(int index){
		isFingerActive = false;
		StopCoroutine("MoveToTarget");
		StartCoroutine("MoveToTarget", index);
	}
	
	public void ShowNewerHelp(){
		if(Config.isSandBox){
			return;
		}
		
		// The tutorial arrow appears only outside sandbox, on stage 10106, when the user's first
		// mission entry for that stage is "000".
		if(Global.UserData.GetUserStage(Global.CurrentStageInfo.stage_id)!=null 
			&& Global.UserData.GetUserStage(Global.CurrentStageInfo.stage_id).mission[0] == "000"
			&& Global.CurrentStageInfo.stage_id == 10106){
				arrowTipsObject.SetActive(true);
				AddButtonMessage(arrowBtnObject, "OnTipTap");
				StartCoroutine("AutoMoveTipsFinger");
				isNewerShowed = true;

			// When the story dialog finishes, OverShowNewerHelp hides the arrow and sends
			// move_ui_role_end.
			GUIController.Instance.OnStoryDialogOpen(9, OverShowNewerHelp);
				SendEvent("move_ui_role_begin");

		}
	}
	
	public void OverShowNewerHelp(object obj){
		OnTipTap();
		SendEvent("move_ui_role_end");
	}
	
	/// <summary>
	/// Coasting phase: the offset shrinks by 10% per frame until its magnitude is 2 or less. An
	/// offset of (10,10), magnitude about 14.1, takes about 19 frames. If MoveChilds refuses at a
	/// limit, the offset is zeroed and the loop ends at once.
	/// </summary>
	IEnumerator ContinueMove(){
		float speedParam = 5.0f;
		if(activeCount > 0){
			while(lastOffset.magnitude >2){
				if(MoveChilds()){
					lastOffset *= 0.9f;
					yield return null;
				}else{
					lastOffset = Vector2.zero;
				}
			}
			
			//ease in
			UIRoleChooseChild firstView = roleChildList[0].GetComponent<UIRoleChooseChild>();
			UIRoleChooseChild lastView = roleChildList[activeCount-1].GetComponent<UIRoleChooseChild>();
			// Snapping phase: if the first child is short of the slot or the last one is past it,
			// the wheel turns at a fixed step until that child crosses -0.75.
			if(firstView.w < -0.75f){
				lastOffset = new Vector2(speedParam, speedParam);	
				while(firstView.w < -0.75f){
					MoveChilds();
					yield return null;
				}
			}else if(lastView.w > -0.75f){
				lastOffset = -new Vector2(speedParam, speedParam);	
				while(lastView.w > -0.75f){
					MoveChilds();
					yield return null;
				}				
			}else{
				// Otherwise the child closest to -0.75, within 1 radian, is nudged only if it is
				// more than 0.03 off, so small misalignments are left alone.
				UIRoleChooseChild tempChild = null;
				float tempDistance = 1.0f;
				foreach(GameObject child in roleChildList){
					UIRoleChooseChild childView = child.GetComponent<UIRoleChooseChild>();
					if(Mathf.Abs(childView.w + 0.75f) < tempDistance ){
						tempChild = childView;
						tempDistance = Mathf.Abs(childView.w + 0.75f);
					}
				}
				
				if(tempChild!=null){
					if(tempChild.w < -0.78f){
						while(tempChild.w < -0.75f){
							lastOffset = new Vector2(speedParam, speedParam);	
							MoveChilds();
							yield return null;
						}	
					}
					else if(tempChild.w > -0.72f){
						while(tempChild.w > -0.75f){
							lastOffset = -new Vector2(speedParam, speedParam);	
							MoveChilds();
							yield return null;
						}						
					}
				}
			}
		}
		
	}
	
	/// <summary>
	/// Finger input is unhooked and coasting stopped for the whole move. The wheel turns in the
	/// direction that brings the target child to -0.75 and stops once it crosses. An index outside
	/// the list skips the turn.
	/// </summary>
	IEnumerator MoveToTarget(int index){	
		isMovingToTarget = true;
		OnFingerDisable();
		StopCoroutine("ContinueMove");
		float speedParam = 5.0f;
		if(roleChildList.Length > index){
			UIRoleChooseChild view = roleChildList[index].GetComponent<UIRoleChooseChild>();
			if(view.w < -0.75f){
				lastOffset = new Vector2(speedParam, speedParam);	
				while(view.w < -0.75f){
					MoveChilds();
					yield return null;
				}
			}else if(view.w > -0.75f){
				lastOffset = -new Vector2(speedParam, speedParam);	
				while(view.w > -0.75f){
					MoveChilds();
					yield return null;
				}				
			}
		}

		isFingerActive = true;
		yield return null;
		isFingerActive = false;

		SendEvent("move_ui_role_end");
		
		// Input is re-hooked only after the move ends, so a drag cannot fight the move.
		OnFingerEnable();
		isMovingToTarget = false;
	}
	
	/// <summary>
	/// Returns false without moving when a move would go too far: negative rotation once the first
	/// child is below -1.6, or positive rotation once the last active child is above 0. It returns
	/// true without moving when nothing is active or the wheel is hidden.
	/// </summary>
	bool MoveChilds(){
		if(activeCount==0 || roleIsShow == false){
			return true;
		}
		
		UIRoleChooseChild firstView = roleChildList[0].GetComponent<UIRoleChooseChild>();
		UIRoleChooseChild lastView = roleChildList[activeCount-1].GetComponent<UIRoleChooseChild>();
		if(firstView.w < -1.6f && (lastOffset.x + lastOffset.y) < 0){
			Debug.Log("Too Low: " + firstView.w);
			return false;
		}
		else if(lastView.w > -0F  && (lastOffset.x + lastOffset.y) > 0){
			Debug.Log("Too High:" + lastView.w);
			return false;	
		}

		float power = 1;
		
		switch(Application.platform){
		case RuntimePlatform.WindowsEditor:
		case RuntimePlatform.OSXEditor:
			power = EditorMovePower;
			break;

		case RuntimePlatform.IPhonePlayer:
			power = OSMovePower;
			break;

		case RuntimePlatform.Android:
			power = AndroidMovePower;
			break;
		}
		
		// Only active children turn. Each one frame-scales, clamps and multiplies the step; an
		// offset sum of 10 at 0.016 s per frame with power 0.5 turns by 0.08 radians.
		for(int i=0;i<roleChildList.Length;i++){
			GameObject childObject = roleChildList[i];
			if(childObject.activeSelf){
				UIRoleChooseChild view = childObject.GetComponent<UIRoleChooseChild>();				
				view.Change(lastOffset.x + lastOffset.y, power);
			}
		}
		
		return true;
	}
	
	void OnChooseRole(Hero hero){
		// Acts only when the chosen hero changes, so a child resting in the slot does not refire.
		if(heroIndex != hero.heroIndex){
			heroIndex = hero.heroIndex;
			BattleController.Instance.battleInfoVO.currentHeroIndex = heroIndex;

			// Heroes with an id between 2000 and 3000 are looked up as followers and get "+level"
			// when plus_level is above 0, as in "Name+3". If no follower is found, the name label
			// is left unchanged.
			if(hero.heroId>2000 && hero.heroId<3000){
				UserFollowerVO fvo = Global.UserData.GetFollowerById(hero.heroId);
				if(fvo != null) nameLab.text = hero.heroName + (fvo.plus_level>0?"+"+fvo.plus_level.ToString():string.Empty);				
			}else{
				nameLab.text = hero.heroName;
			}
			levelLab.text = "Lv." + hero.level;
			// Restarting the 0.2 s timer means fast spinning sends update_ui_role only for the
			// hero that stays chosen.
			if(IsInvoking("DelayToUpdateRole")){
				CancelInvoke("DelayToUpdateRole");
			}
			Invoke("DelayToUpdateRole",0.2f);
			// The switch sound plays only while a finger is down, not during coasting or a
			// tap-started move.
			if(fingerDown){
				AudioController.Instance.AddSound("Battle/04 Change person");
			}
		}
	}
	
	void DelayToUpdateRole(){
		if(gameObject.activeSelf && roleIsShow){
			SendEvent("update_ui_role");
		}
	}
	
	/// <summary>
	/// Loops every 1.5 s: reset, fade in, slide to (-110,-150), fade out. It runs until OnTipTap
	/// stops it.
	/// </summary>
	IEnumerator AutoMoveTipsFinger(){
		GameObject fingerObject = arrowBtnObject.transform.FindChild("Background").gameObject;
		UISprite fingerSprite = fingerObject.GetComponent<UISprite>();
		while(true){
			fingerObject.transform.localPosition = Vector3.zero;
			TweenAlpha.Begin(fingerObject, 0.1f, 1);
			yield return new WaitForSeconds(0.2f);
			TweenPosition.Begin(fingerObject, 0.3f, new Vector3(-110, -150, 0));
			yield return new WaitForSeconds(1.0f);
			TweenAlpha.Begin(fingerObject, 0.3f, 0);
			yield return new WaitForSeconds(0.3f);
		}
	}
	
	void OnTipTap(){
		StopCoroutine("AutoMoveTipsFinger");
		RemoveButtonMessage(arrowBtnObject);
		arrowTipsObject.SetActive(false);
	}
	
	/// <summary>
	/// Takes the launched hero's heroIndex and finds the next one, wrapping to 1 after the child
	/// count; with two children, 2 becomes 3. With 4 children, 3 gives 4 and 4 gives 1. It returns
	/// the launch-list position of the hero with that heroIndex, or 0 if none matches.
	/// </summary>
	int GetNextIndexLaunchList(int index){
		int tempInt = index;
		if(tempInt == roleChildList.Length){
			//all reset
			tempInt = 1;
		}else{
			tempInt++;
		}

		if(roleChildList.Length == 2 && tempInt == 2){
			tempInt = 3;
		}
		
		int result = 0;
		for(int i=0;i<BattleController.Instance.battleInfoVO.currentLaunchList.Count;i++){
			if(BattleController.Instance.battleInfoVO.currentLaunchList[i].GetComponent<Hero>().heroIndex == tempInt ){
				result = i;
			}
		}
		
		return result;
	}
	
	/// <summary>
	/// OnEnable and OnDisable pair the subscriptions so handlers are not added twice while the
	/// object toggles.
	/// </summary>
	void OnEnable(){
		OnFingerEnable();
	}
	
	void OnDisable(){
		OnFingerDisable();
	}
	
	void OnFingerEnable(){
		// Gestures are hooked only after tutorial step 7 or in sandbox, and the unhook checks the
		// same condition so the two stay balanced.
		if(Global.UserData.tutorial>7 || Config.isSandBox){
			FingerGestures.OnFingerDown += OnFingerDown;
			FingerGestures.OnFingerUp += OnFingerUp;
			FingerGestures.OnFingerMove += OnFingerMove;
		}
	}
	
	void OnFingerDisable(){
		if(Global.UserData.tutorial>7 || Config.isSandBox){
			FingerGestures.OnFingerDown -= OnFingerDown;
			FingerGestures.OnFingerUp -= OnFingerUp;	
			FingerGestures.OnFingerMove -= OnFingerMove;
		}
	}
	
	void OnFingerDown (int fingerIndex, Vector2 fingerPos)
	{
		// Screen positions are scaled by iScreenRate into the units used by the 320 region test
		// and the drag deltas.
		fingerPos = new Vector2(fingerPos.x * iScreenRate, fingerPos.y * iScreenRate);
		fingerDown = true;

		// A drag starts only for finger 0, while the wheel is shown, in the region where x is
		// below 320 and y is within 320 of iScreenHeight. fingerDown is set for any touch.
		if(roleIsShow && fingerIndex == 0 && fingerPos.x < 320 && fingerPos.y > iScreenHeight - 320){
			StopCoroutine("MoveToTarget");
			StopCoroutine("ContinueMove");
			lastPos = fingerPos;		
			isFingerActive = true;
			SendEvent("move_ui_role_begin");
		}
	}
	
	void OnFingerUp (int fingerIndex, Vector2 fingerPos, float timeHeldDown)
	{
		fingerPos = new Vector2(fingerPos.x * iScreenRate, fingerPos.y * iScreenRate);
		fingerDown = false;
		
		// Releasing the dragging finger hands the last offset to ContinueMove for coasting.
		if(fingerIndex == 0 && isFingerActive){
			isFingerActive = false;
			StartCoroutine("ContinueMove");
			SendEvent("move_ui_role_end");
		}
	}
	
	void OnFingerMove (int fingerIndex, Vector2 fingerPos)
	{
		fingerPos = new Vector2(fingerPos.x * iScreenRate, fingerPos.y * iScreenRate);

		// Moves shorter than 1 unit are ignored, so jitter leaves lastPos and the offset
		// untouched.
		if(Vector2.Distance(fingerPos, lastPos) < 1){
			return;
		}
				
		if(fingerIndex == 0 && isFingerActive){
			float max = 10f;
			// A move of (30,-4) gives (15,-2), clamped to (10,-2), so the rotation input is 8.
			lastOffset = (fingerPos - lastPos) * 0.5f;
			lastPos = fingerPos;
			
			if(lastOffset.x < -max){
				lastOffset = new Vector2(-max, lastOffset.y);	
			}else if(lastOffset.x > max){
				lastOffset = new Vector2(max, lastOffset.y);	
			}
			
			if(lastOffset.y < -max){
				lastOffset = new Vector2(lastOffset.x, -max);	
			}else if(lastOffset.y > max){
				lastOffset = new Vector2(lastOffset.x, max);	
			}
			MoveChilds();
		}
	}
	
	void RegistEvents(){
                AddListener("init_launch_list", _OnInitLaunch);
                AddListener("launch_hero", _OnLaunchHero);
	}
	
	void _OnInitLaunch(object obj){
		// Uses the same count as Init but without the sandbox override, then re-centres the wheel
		// and rebinds the children.
		int num = 1;
		if(Global.CurrentStageInfo.helper != null && Global.CurrentStageInfo.helper.uid > 0){
			num ++;
		}
		num += Global.UserData.GetFollowerByPresence().Count;
		InitRoleList(num/2);
		UpdateData();
	}
	
	/// <summary>
	/// Removes the current hero's object from the launch list. If any heroes remain, the wheel is
	/// re-centred on the next one, that hero becomes current, and the changed count makes
	/// UpdateData rebind the children.
	/// </summary>
	void _OnLaunchHero(object obj){
		GameObject deactiveObject = null;
		int tempIndex = BattleController.Instance.battleInfoVO.currentHeroIndex;
		
		System.Collections.Generic.List<Hero> leftlList = new System.Collections.Generic.List<Hero>();
		foreach(GameObject obj2 in BattleController.Instance.battleInfoVO.currentLaunchList){
			Hero tempHero = obj2.GetComponent<Hero>();
			if(tempHero.heroIndex == BattleController.Instance.battleInfoVO.currentHeroIndex){
				deactiveObject = obj2;
			}else{
				leftlList.Add(tempHero);
			}
		}
		
		BattleController.Instance.battleInfoVO.currentLaunchList.Remove(deactiveObject);

		if(BattleController.Instance.battleInfoVO.currentLaunchList.Count > 0){
			int nextListIndex = GetNextIndexLaunchList(tempIndex);
			InitRoleList(nextListIndex);
			UpdateData();
			BattleController.Instance.battleInfoVO.currentHeroIndex = BattleController.Instance.battleInfoVO.currentLaunchList[nextListIndex].GetComponent<Hero>().heroIndex;
                SendEvent("update_ui_role");
		}
		
		// Zeroing the offset stops any coasting that would use the old layout.
		lastOffset = Vector2.zero;
	}
}
