/*
 * Runs the battle-over screen. Open fills the mission texts, kick and crown counts, coin total and
 * the friend leaderboard, then slides the view in. Once the slide-in ends, InitStars redraws the
 * stars already held and lights any newly met ones. If every previously dark star is now met, it
 * shows the stage bonus and waits for its popup. Each path ends in InitAddCoin, which adds the
 * earned coins and only then reveals the close button. Closing the view notifies GUIController.
 */
using UnityEngine;
using System.Collections;

public class UIBattleOverView : UIContainer
{
	//*** 建構填入 ***//
	public GameObject rankContent;
	public GameObject myRankingObject;
	public GameObject rewardObject;
	public UILabel coinLab;
	public UILabel kickLab;
	public UILabel crownLab;
	public UILabel stageClearLab;
	public UILabel starRoundLab;
	public UILabel starCrownLab;
	public UISprite star1Object;
	public UISprite star2Object;
	public UISprite star3Object;
	//*** 建構填入 ***//

	private GameObject[] battleRankList;
	/// <summary>
	/// Original label templates holding "%num%". They are captured on the first Open only, because
	/// Open overwrites the labels and a later Open would otherwise lose the placeholder.
	/// </summary>
	private string stageClearText;
	private string starRoundText;
	private string starCrownText;

	void Awake()
	{
		Init();
	}

	public override void Init()
	{
		base.Init();
	}

	public override void Open()
	{
		base.Open();

		if(starRoundText == null){
			stageClearText = stageClearLab.text;
			starRoundText = starRoundLab.text;
			starCrownText = starCrownLab.text;
		}
		// On boat stages the three mission lines show "--".
		if(Global.CurrentStageInfo.IsBoatStage){
			stageClearLab.text 	= "--";
			starRoundLab.text 	= "--";
			starCrownLab.text 	= "--";
		}else{
			stageClearLab.text 	= stageClearText;
			starRoundLab.text 	= starRoundText.Replace("%num%", Global.CurrentStageInfo.Rank.MissionKickNumber.ToString());
			starCrownLab.text 	= starCrownText.Replace("%num%", Global.CurrentStageInfo.Rank.MissionCrownNumber.ToString());
		}

		kickLab.text = Global.CurrentStageInfo.kick_number.ToString()+"/"+Global.CurrentStageInfo.kick_number_max.ToString();
		crownLab.text = Global.CurrentStageInfo.crown_number.ToString()+ "/" +BattleController.Instance.battleInfoVO.battleCrownTotalNum.ToString();
		coinLab.text = Global.UserData.coin.ToString ();

		InitRankList ();

		UIBattleRanking ranking = myRankingObject.GetComponent<UIBattleRanking>();
		ranking.vo 				= Global.UserData.GetMyRanking();
		ranking.UpdateData();

		// The close button stays hidden until InitAddCoin reveals it, and the reward stays hidden
		// until InitStars earns it.
		closeObject.SetActive (false);
		rewardObject.SetActive (false);
		MoveIn ();

		// For tutorial step 7 or below, progress is saved with an id picked by stage; any other
		// stage sends 0.
		if(Global.UserData.tutorial <= 7){
			int tutorialId = 0;
			switch( Global.CurrentStageInfo.stage_id ){
				case 10101:
					tutorialId = 4;
					break;
				case 10102:
					tutorialId = 8;
					break;
				case 10103:
					tutorialId = 13;
					break;
			}
			GameAPI.SaveStats(tutorialId, Global.UserData.tutorial);
		}
	}

	public override void Closed()
	{
		base.Closed();

		GUIController.Instance.OnBattleOverClose();
	}

	protected override void OnMoveInFinish( UITweener tweener )
	{
		base.OnMoveInFinish(tweener);
		// Started only after the slide-in, so the star effects play on a settled layout.
		StartCoroutine ("InitStars");

		switch(Global.UserData.tutorial){
			case 1:
				GAIState.Send("tutorial", "NU-16-stage1-getstar");
				break;
			case 2:
				GAIState.Send("tutorial", "NU-25-stage2-getstar");
				break;
			case 4:
				GAIState.Send("tutorial", "NU-35-stage3-getstar");
				break;
		}
	}

	/// <summary>
	/// Destroys the children from the last down to index 1, leaving the first child in place. It
	/// then builds up to five rows from FriendRanking, spaced 90 units apart from y 116; for
	/// example, row 4 sits at -244.
	/// </summary>
	void InitRankList()
	{
		for( int i = rankContent.transform.childCount-1; i > 0; i-- ){
			Destroy (rankContent.transform.GetChild (i).gameObject);
		}

		battleRankList = new GameObject[5];

		// A missing list becomes an empty one, so the board is simply left empty.
		if(Global.FriendRanking == null){
			Global.FriendRanking = new System.Collections.Generic.List<FriendVO>();
		}

		for( int i = 0; i < 5; i++ ){
			GameObject obj = null;
			if( Global.FriendRanking.Count > i ){
				obj = CreateGameObject("UI/UIBattleRanking");
				obj.transform.parent = rankContent.transform;
				obj.transform.localPosition = new Vector3(0,116-(i*90),0);
				obj.transform.localScale = Vector3.one;

				UIBattleRanking ranking = obj.GetComponent<UIBattleRanking>();
				ranking.vo = Global.FriendRanking[i];
				ranking.UpdateData();
			}

			battleRankList[i] = obj;
		}
	}

	/// <summary>
	/// The mission string for this rank holds three '1'/'0' characters, one per star already held.
	/// Without a stage record it stays "000", nothing is redrawn and there is no wait. Dark stars
	/// light when battle_result is 0, when kick_number is at most MissionKickNumber, and when
	/// crown_number is at least MissionCrownNumber. Any dark star that is not met cancels the
	/// reward. Example: "100" with 8 kicks against a limit of 10 and 2 crowns against 3 lights star
	/// 2 but gives no reward.
	/// </summary>
	IEnumerator InitStars()
	{
		string starStr = "000";
		if(!Global.CurrentStageInfo.IsBoatStage){
			UserStageVO stageVO = Global.UserData.GetUserStage (Global.CurrentStageInfo.stage_id);
			if(stageVO != null){
				starStr = stageVO.mission[Global.CurrentStageInfo.Rank.Number-1];
				if(starStr.Substring(0,1) == "1"){
					star1Object.spriteName = "StarLight";
				}else{
					star1Object.spriteName = "StarDark";
				}
				
				if(starStr.Substring(1,1) == "1"){
					star2Object.spriteName = "StarLight";
				}else{
					star2Object.spriteName = "StarDark";
				}
				
				if(starStr.Substring(2,1) == "1"){
					star3Object.spriteName = "StarLight";
				}else{
					star3Object.spriteName = "StarDark";
				}
				yield return new WaitForSeconds(0.5f);
			}
			// A stage that already had all three stars skips straight to the coins.
			if(starStr != "111"){
				bool getReward = true;
				if(starStr.Substring(0,1) == "0"){
					if( Global.CurrentStageInfo.battle_result == 0 ){
						star1Object.spriteName = "StarLight";
						ParticleEffect("Stars",new Vector3(-3688,1952,0));
						AudioController.Instance.AddSound ("Battle/06 Crown");
						yield return new WaitForSeconds(0.3f);
					}else{
						getReward = false;
					}
				}
				
				if(starStr.Substring(1,1) == "0"){
					if( Global.CurrentStageInfo.kick_number <= Global.CurrentStageInfo.Rank.MissionKickNumber ){
						star2Object.spriteName = "StarLight";
						ParticleEffect("Stars",new Vector3(-3688,1479,0));
						AudioController.Instance.AddSound ("Battle/06 Crown");
						yield return new WaitForSeconds(0.3f);
					}else{
						getReward = false;
					}
				}
				
				if(starStr.Substring(2,1) == "0"){
					if( Global.CurrentStageInfo.crown_number >= Global.CurrentStageInfo.Rank.MissionCrownNumber ){
						star3Object.spriteName = "StarLight";
						ParticleEffect("Stars",new Vector3(-3688,942,0));
						AudioController.Instance.AddSound ("Battle/06 Crown");
						yield return new WaitForSeconds(0.3f);
					}else{
						getReward = false;
					}
				}
				
				if(getReward){
					// The bonus item id and amount are wrapped in a UserWeaponVO for the popup.
					// Only two ids change the sprite; any other id keeps the sprite's current
					// name.
					UserWeaponVO vo = new UserWeaponVO();
					vo.item_id = Global.CurrentStageInfo.Rank.BonusWId;
					vo.item_count = Global.CurrentStageInfo.Rank.BonusAmount;
					
					rewardObject.SetActive(true);
					UISprite sprite = rewardObject.GetComponentInChildren<UISprite>();
					UILabel lab = rewardObject.GetComponentInChildren<UILabel>();
					
					if(vo.item_id == 4013002){
						sprite.spriteName = "PremiumTicket";
					}else if(vo.item_id == 4011002){
						sprite.spriteName = "CommonTicket";
					}
					
					lab.text = "x"+vo.item_count.ToString();
					
					// Grows from 0.1 to full size over 0.5 s, then waits 1.2 s before the popup
					// opens.
					rewardObject.transform.localScale = Vector3.one*0.1f;
					
					TweenScale.Begin(rewardObject, 0.5f, Vector3.one);
					
					yield return new WaitForSeconds(1.2f);
					
					// OnAnimationOver continues the chain into InitAddCoin once the popup
					// finishes.
					GUIController.Instance.OnPopupAnimationOpen(vo, UIPopupAnimationView.TitleType.ItemGetNoInfo, OnAnimationOver);
				}else{
					StartCoroutine ("InitAddCoin");
				}
			}else{
				StartCoroutine ("InitAddCoin");
			}
		}else{
			StartCoroutine ("InitAddCoin");
		}
	}
	
	void OnAnimationOver ( object obj )
	{
		StartCoroutine ("InitAddCoin");
	}

	/// <summary>
	/// Adds earn_coin to the stage's coin total and to the user's score, then counts the coin label
	/// up over 1 s. It raises the score on the player's own row and on the first leaderboard row
	/// with the same uid, then lets the stage view update its coins. After 1 s the close button
	/// grows in from 0.1 scale over 0.3 s.
	/// </summary>
	IEnumerator InitAddCoin()
	{
		Global.CurrentStageInfo.tempData.coin += Global.CurrentStageInfo.earn_coin;
		Global.UserData.AddMyScore (Global.CurrentStageInfo.earn_coin);

		UFactory.DigitalEffect(coinLab.gameObject, Global.CurrentStageInfo.tempData.coin, 1f);

		myRankingObject.GetComponent<UIBattleRanking>().AddScore(Global.CurrentStageInfo.earn_coin);

		for( int i = 0; i < battleRankList.Length; i++){
			GameObject childRankObj = battleRankList[i];
			// Empty slots from a short friend list are skipped.
			if (childRankObj != null) {
				UIBattleRanking childView = battleRankList[i].GetComponent<UIBattleRanking>();
				if(childView.vo.user_info.uid == Global.UserData.uid){
					childView.AddScore(Global.CurrentStageInfo.earn_coin);
					break;
				}
			}
		}

		GUIController.Instance.stageBattleObject.GetComponent<UIStage>().ReductionCoin();

		AudioController.Instance.AddSound ("UI/10 Score",true,0f,1.2f);
		AudioController.Instance.AddSound ("UI/11 Score end", 1.2f);

		yield return new WaitForSeconds(1f);

		closeObject.SetActive (true);
		TweenScale ts = closeObject.AddComponent<TweenScale>();
		ts.from = Vector3.one*0.1f;
		ts.to = Vector3.one;
		ts.duration = 0.3f;
	}
}
