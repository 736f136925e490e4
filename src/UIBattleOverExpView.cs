/*
 * Drives the end-of-battle reward screen in two phases: first three funnels pour experience into
 * weapon, crown and follower, then, if the stage left any chest items, the same funnels are
 * refilled with chests. Open records the rank and fills the experience phase. Each funnel reports
 * back through OnRewardCheck, OnReward and OnRewardOver, and OnRewardOver decides when a phase is
 * finished. OnRewardAllOver either schedules the chest phase or waits for popups to clear and
 * moves the screen out; Closed then plays an unlock animation or closes directly. The type field
 * records the current phase and is read by these callbacks.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

public class UIBattleOverExpView : UIContainer {

    /// <summary>
    /// Phase of the screen; OnRewardAllOver branches on it to decide whether a chest phase follows
    /// or the screen leaves.
    /// </summary>
    public enum ItemType : int {
        exp = 0,
        chest = 1
    }

    public GameObject topObject;
    public GameObject bottomObject;
    public GameObject allBtnObject;
    public GameObject accelerateObject;

    /// <summary>
    /// Three funnel columns built once in Init; the same instances serve both phases, and only
    /// their data and callbacks are refilled.
    /// </summary>
    private GameObject item1Object;
    private GameObject item2Object;
    private GameObject item3Object;
    private UIBattleOverFunnel item1View;
    private UIBattleOverFunnel item2View;
    private UIBattleOverFunnel item3View;

    /// <summary>
    /// The bottom area shows userInfo during the experience phase and weaponContent during the
    /// chest phase; UpdateData and UpdateDataChest keep exactly one of them active.
    /// </summary>
    private GameObject userInfoObject;
    private UIBattleOverUserInfo userInfoView;
    private GameObject weaponContentObject;
    private UIBattleOverWeaponContent weaponContentView;
    public ItemType type;

    private UITitle titleView;

    //---Upgrade
    RankVO rankVO;

    //__________________________________________________________________________

    void Awake() {
        // Builds the children when the object wakes, so the fields used by Open and UpdateData are
        // set before the screen is opened.
        Init();
    }

    public override void Init ()
    {
        // The title is created first and read back into titleView, so Open and OnReward can write
        // the coin total to its coinLab.
        AddTitle(L("TitleBattleOverExp"), UITitle.TitleType.Coin, true, 1, true);
        titleView = titleObject.GetComponent<UITitle>();
		AddBackground2();
        base.Init();

        // Funnels sit under topObject at x = -210, 0 and 210, left to right for item1 to item3,
        // which is also the order the continuous chain runs in.
        item1Object = CreateGameObject("UI/UIBattleOverFunnel");
        item1Object.transform.parent = topObject.transform;
        item1Object.transform.localPosition = new Vector3( -210, 10, 0 );
        item1Object.transform.localScale = Vector3.one;
        item1Object.name = "Item1";
        item1View = item1Object.GetComponent<UIBattleOverFunnel> ();

        item2Object = CreateGameObject("UI/UIBattleOverFunnel");
		item2Object.transform.parent = topObject.transform;
		item2Object.transform.localPosition = new Vector3( 0, 10, 0 );
		item2Object.transform.localScale = Vector3.one;
		item2Object.name = "Item2";
		item2View = item2Object.GetComponent<UIBattleOverFunnel> ();

        item3Object = CreateGameObject("UI/UIBattleOverFunnel");
		item3Object.transform.parent = topObject.transform;
		item3Object.transform.localPosition = new Vector3( 210, 10, 0 );
		item3Object.transform.localScale = Vector3.one;
		item3Object.name = "Item3";
		item3View = item3Object.GetComponent<UIBattleOverFunnel> ();

        // Both bottom views share position zero under bottomObject, which is why only one may be
        // active at a time.
        userInfoObject = CreateGameObject("UI/UIBattleOveruserInfo");
        userInfoObject.transform.parent = bottomObject.transform;
        userInfoObject.transform.localPosition = Vector3.zero;
        userInfoObject.transform.localScale = Vector3.one;
        userInfoObject.name = "UserInfo";
        userInfoView = userInfoObject.GetComponent<UIBattleOverUserInfo>();

        weaponContentObject = CreateGameObject("UI/UIBattleOverWeaponContent");
        weaponContentObject.transform.parent = bottomObject.transform;
        weaponContentObject.transform.localPosition = Vector3.zero;
        weaponContentObject.transform.localScale = Vector3.one;
        weaponContentObject.name = "WeaponContent";
        weaponContentView = weaponContentObject.GetComponent<UIBattleOverWeaponContent>();

        // All starts the continuous chain; Accelerate only takes effect once that button has been
        // hidden.
        AddButtonMessage(allBtnObject,"OnAllTap");

		AddButtonMessage(accelerateObject, "OnAccelerateTap");
    }

    public override void Open ()
    {
        base.Open ();

        // The coin label starts from the stage's running coin total, which OnReward raises as
        // rewards land.
        titleView.coinLab.text = Global.CurrentStageInfo.tempData.coin.ToString();

        // The rank is kept for CheckAnimation, which reads it when the screen closes.
        rankVO = Global.CurrentStageInfo.Rank;
        UpdateData();
        MoveIn();
    }

    public override void Closed()
    {
        base.Closed();

        CheckAnimation();
    }

    protected override void OnMoveInFinish (UITweener tweener)
    {
        base.OnMoveInFinish (tweener);

        // Tutorial steps 2 and 4 report a chest-reached event through GAIState once the slide-in
        // has finished; other steps send nothing.
        if (Global.UserData.tutorial == 2) {
            GAIState.Send( "tutorial", "NU-26-stage2-getchest");
        } else if (Global.UserData.tutorial == 4) {
            GAIState.Send("tutorial", "NU-36-stage3-getchest");
        }
    }

    /// <summary>
    /// Waits at least one second, then polls once a second until GUIController has no popup
    /// animation object and both animation lists are null or empty; only then does it call MoveOut,
    /// so the screen does not leave while one of those popups is showing.
    /// </summary>
    IEnumerator WaitForPopupClosed () {
        yield return new WaitForSeconds(1f);
        while (GUIController.Instance.popupAnimationObject != null
                || (GUIController.Instance.animationList != null && GUIController.Instance.animationList.Count > 0)
                || GUIController.Instance.popupAnimation2Object != null
                || (GUIController.Instance.animation2List != null && GUIController.Instance.animation2List.Count > 0)) {
            yield return new WaitForSeconds(1f);
        }
        MoveOut();
    }

    public override void UpdateData ()
    {
        base.UpdateData ();

        // Experience phase: every funnel item is worth the rank's ExpMultiplier, and each column's
        // count is the experience earned for that slot.
        type = ItemType.exp;

        userInfoObject.SetActive(true);
        weaponContentObject.SetActive(false);

        // With ExpMultiplier 3 and earn_exp1 5, the first column shows five icons labelled 3, and
        // each one delivered to OnReward adds 30 coins whenever AddWeaponExp returns true.
        item1View.value = Global.CurrentStageInfo.Rank.ExpMultiplier;
        item1View.count = Global.CurrentStageInfo.earn_exp1;
        item1View.type = "Weapon";
        item1View.onRewardOver = OnRewardOver;
        item1View.onRewardCheck = OnRewardCheck;
        item1View.onReward = OnReward;
        item1View.UpdateData();

        item2View.value = Global.CurrentStageInfo.Rank.ExpMultiplier;
        item2View.count = Global.CurrentStageInfo.earn_exp2;
        item2View.type = "Crown";
        item2View.onRewardOver = OnRewardOver;
        item2View.onRewardCheck = OnRewardCheck;
        item2View.onReward = OnReward;
        item2View.UpdateData();

        item3View.value = Global.CurrentStageInfo.Rank.ExpMultiplier;
        item3View.count = Global.CurrentStageInfo.earn_exp3;
        item3View.type = "Follower";
        item3View.onRewardOver = OnRewardOver;
        item3View.onRewardCheck = OnRewardCheck;
        item3View.onReward = OnReward;
        item3View.UpdateData();

        userInfoView.UpdateData();

        allBtnObject.SetActive(true);

        TutorialController.Instance.OnDo("tutorial_battle_over_exp_open");

        // After the tutorial (step above 7), a phase with nothing to collect needs no tap:
        // OnAllTap runs the chain through three empty funnels, each of which reports over at once,
        // so OnRewardAllOver is reached immediately.
        if (Global.UserData.tutorial > 7 && Global.CurrentStageInfo.earn_exp1 + Global.CurrentStageInfo.earn_exp2 + Global.CurrentStageInfo.earn_exp3 == 0) {
            OnAllTap();
        }
    }

    /// <summary>
    /// Chest phase, started by Invoke from OnRewardAllOver one second after the experience phase
    /// ends; it calls base.UpdateData directly, so the experience setup and its tutorial trigger
    /// are not run again.
    /// </summary>
    public void UpdateDataChest()
    {
        base.UpdateData();
        titleObject.GetComponent<UITitle>().UpdateTitle(L("TitleBattleOverChest"));

        type = ItemType.chest;

        userInfoObject.SetActive(false);
        weaponContentObject.SetActive(true);

        // Each chest item counts as one, so the funnel leaves its per-icon label blank, and each
        // column's size is the number of chest items for that slot.
        item1View.value = 1;
        item1View.count = Global.CurrentStageInfo.chest1Items.Length;
        item1View.type = "Chest1";
        item1View.onRewardOver = OnRewardOver;
        item1View.onRewardCheck = OnRewardCheck;
        item1View.onReward = OnReward;
        item1View.UpdateData();

        item2View.value = 1;
        item2View.count = Global.CurrentStageInfo.chest2Items.Length;
        item2View.type = "Chest2";
        item2View.onRewardOver = OnRewardOver;
        item2View.onRewardCheck = OnRewardCheck;
        item2View.onReward = OnReward;
        item2View.UpdateData();

        item3View.value = 1;
        item3View.count = Global.CurrentStageInfo.chest3Items.Length;
        item3View.type = "Chest3";
        item3View.onRewardOver = OnRewardOver;
        item3View.onRewardCheck = OnRewardCheck;
        item3View.onReward = OnReward;
        item3View.UpdateData();

        weaponContentView.Open();
        // The body is moved one screen width to the right and tweened back to zero in 0.3 s, so
        // the chest phase slides in from the right.
        bodyObject.transform.localPosition = new Vector3(Screen.width, 0, 0);
        TweenPosition.Begin(bodyObject, 0.3f, Vector3.zero);

        allBtnObject.SetActive(true);

        TutorialController.Instance.OnDo("tutorial_battle_over_chest_open");

        // Same auto-collect rule as the experience phase, applied here when all three chest arrays
        // are empty.
        if (Global.UserData.tutorial > 7 && Global.CurrentStageInfo.chest1Items.Length + Global.CurrentStageInfo.chest2Items.Length + Global.CurrentStageInfo.chest3Items.Length == 0) {
            OnAllTap();
        }
    }

    //__________________________________________________________________________

    public void OnReward(string type, int value){
        // A funnel calls this 0.7 s after each item is eliminated. Chest items reveal the matching
        // slot in weaponContentView. Experience items add ExpMultiplier to the matching stat, and
        // when that Add call returns true the coin total grows by ten times the item value (value
        // 2 gives 20 coins) and the label animates to the new total.
        switch(type){
            case "Chest1":
                weaponContentView.ShowRewardByIndex(1);
                break;
            case "Chest2":
                weaponContentView.ShowRewardByIndex(2);
                break;
            case "Chest3":
                weaponContentView.ShowRewardByIndex(3);
                break;
            case "Weapon":
                if (userInfoView.AddWeaponExp(Global.CurrentStageInfo.Rank.ExpMultiplier)) {
                    Global.CurrentStageInfo.tempData.coin += value * 10;
                    UFactory.DigitalEffect(titleView.coinLab.gameObject, Global.CurrentStageInfo.tempData.coin, 0.2f);
                }
                break;
            case "Crown":
                if (userInfoView.AddAcceExp(Global.CurrentStageInfo.Rank.ExpMultiplier)) {
                    Global.CurrentStageInfo.tempData.coin += value * 10;
                    UFactory.DigitalEffect(titleView.coinLab.gameObject, Global.CurrentStageInfo.tempData.coin, 0.2f);
                }
                break;
            case "Follower":
                if (userInfoView.AddPrincessExp(Global.CurrentStageInfo.Rank.ExpMultiplier)) {
                    Global.CurrentStageInfo.tempData.coin += value * 10;
                    UFactory.DigitalEffect(titleView.coinLab.gameObject, Global.CurrentStageInfo.tempData.coin, 0.2f);
                }
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// Runs immediately on each elimination, 0.7 s before OnReward fires for the same item, and
    /// forwards the slot to the matching Check method.
    /// </summary>
    void OnRewardCheck(string type, int value) {
        switch(type){
            case "Chest1":
                weaponContentView.CheckRewardByIndex(1);
                break;
            case "Chest2":
                weaponContentView.CheckRewardByIndex(2);
                break;
            case "Chest3":
                weaponContentView.CheckRewardByIndex(3);
                break;
            case "Weapon":
                userInfoView.CheckWeaponExp(Global.CurrentStageInfo.Rank.ExpMultiplier);
                break;
            case "Crown":
                userInfoView.CheckAcceExp(Global.CurrentStageInfo.Rank.ExpMultiplier);
                break;
            case "Follower":
                userInfoView.CheckPrincessExp(Global.CurrentStageInfo.Rank.ExpMultiplier);
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// Runs when a funnel reports over. In continuous mode each finished column starts the next (1
    /// → 2 → 3) and the third ends the phase. In tap mode it runs after every delivered item, and
    /// the phase ends only once all three funnels have eliminated every item; otherwise nothing
    /// happens.
    /// </summary>
    void OnRewardOver(object obj){
        // Funnels pass their own gameObject, so the cast and the identity checks against
        // item1Object to item3Object find the reporting column.
        GameObject gObj = (GameObject)obj;
        UIBattleOverFunnel ui = gObj.GetComponent<UIBattleOverFunnel>();

        if( gObj == item1Object && ui.isContinuous){
            item2View.GetAll();
        } else if( gObj == item2Object && ui.isContinuous){
            item3View.GetAll();
        } else if( gObj == item3Object && ui.isContinuous){
            OnRewardAllOver();
        } else if ( !ui.isContinuous && item1View.eliminateCount == item1View.itemList.Count && item2View.eliminateCount == item2View.itemList.Count && item3View.eliminateCount == item3View.itemList.Count){
            OnRewardAllOver();
        } else {}
    }

    /// <summary>
    /// In the experience phase, any chest item means switching to the chest phase after one second,
    /// while none means waiting for popups and moving out. The chest phase always ends by waiting
    /// and moving out.
    /// </summary>
    void OnRewardAllOver(){
        switch(type) {
            case ItemType.exp:
                if(Global.CurrentStageInfo.chest1Items.Length == 0 && Global.CurrentStageInfo.chest2Items.Length == 0 && Global.CurrentStageInfo.chest3Items.Length == 0) {
                    StartCoroutine("WaitForPopupClosed");
                } else {
                    Invoke("UpdateDataChest", 1);
                }
                break;
            case ItemType.chest:
                StartCoroutine("WaitForPopupClosed");
                break;
            default:
                break;
        }
    }

    //---- Button Action

    public void OnAllTap(){
        // Only the first funnel is started; OnRewardOver chains the other two. Hiding the button
        // is also what enables OnAccelerateTap.
        item1View.GetAll();
        allBtnObject.SetActive(false);
    }

	void OnAccelerateTap(){
        // Acceleration works only while the All button is hidden. A zero autoRuntime lets
        // ContinuousMove remove up to three items per frame instead of one per 0.2 s. GetAll does
        // not reset it, so later columns stay fast until UpdateData restores 0.2.
        if(!allBtnObject.activeSelf) {
            item1View.autoRuntime = 0f;
            item2View.autoRuntime = 0f;
            item3View.autoRuntime = 0f;
        }
	}

    //____________________________________ Upgrade

    void CheckAnimation() {
        // An unlock animation is chosen only for rank 1 of stage number 7, where AreaId 101 to 105
        // map to ids 2, 4, 6, 8 and 10; area 103, for example, gives 6. Any other case leaves aId
        // at 0 and closes at once.
        int aId = 0;
        if(rankVO.Stage.Number==7 && rankVO.Number==1){
            switch(rankVO.AreaId){
                case 101:
                    aId = 2;
                break;
                case 102:
                    aId = 4;
                break;
                case 103:
                    aId = 6;
                break;
                case 104:
                    aId = 8;
                break;
                case 105:
                    aId = 10;
                break;
                default:
                break;
            }
        }

        if(aId>0){
            // In this branch the close runs from OnAnimation_CallBack instead of here.
            GUIController.Instance.OnAnimationOpen(aId, OnAnimation_CallBack);
        } else {
            GUIController.Instance.OnBattleOverExpClose();
        }

    }

    void OnAnimation_CallBack( object obj ){
        GUIController.Instance.OnBattleOverExpClose();
    }

}
