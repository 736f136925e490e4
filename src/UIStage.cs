/*
 * Drives the in-battle HUD: Awake either deactivates it in editor configuration or calls Init,
 * which wires the buttons, subscribes UpdateData to "update_battle_info", zeroes the counters and
 * captures the label templates and item-slot positions. Open resets the panels and lights the star
 * sprites from the stored mission record, and UpdateData later reads
 * BattleController.Instance.battleInfoVO to animate counters, the monster HP slider and the
 * visible reward items. The play and pause taps swap panels and pause or resume the battle, while
 * the wave and battle-label methods slide panels with TweenPosition and send tutorial tracking
 * events. Init must run before Open or UpdateData, because the templates and itemsPosition are
 * only filled there.
 */
using KGFUtils.Settings;
using System.Collections;
using UnityEngine;

public class UIStage : UIElement 
{
    public GameObject playObject;
    public GameObject pauseObject;
    public GameObject battleInfoObject;
    public GameObject roleChooseObject;
    public GameObject bottomObject;
    public GameObject advObject;
    public GameObject bottomHpObject;
    public GameObject bottomItemsObject;
    public GameObject coinObject;
    public GameObject battleLabObject;

    public GameObject playBtn;
    public GameObject pauseBtn;
    public GameObject returnBtn;
    public GameObject retryBtn;
    public GameObject helpBtn;
    public GameObject doomBtn;
    public UISlider monsterTotalHPSlider;

    public GameObject item1Object;
    public GameObject item2Object;
    public GameObject item3Object;
    public GameObject item4Object;
    public GameObject item5Object;
    public GameObject item6Object;

    public UILabel item1Lab;
    public UILabel item2Lab;
    public UILabel item3Lab;
    public UILabel item4Lab;
    public UILabel item5Lab;
    public UILabel item6Lab;
    public UILabel coinLab;
    public UILabel crownLab;
    public UILabel crownTotalLab;
    public UILabel kickLab;
    public UILabel kickTotalLab;
    public UILabel battleLab;
    public UILabel areaLab;

    public UISprite star1Sprite;
    public UISprite star2Sprite;
    public UISprite star3Sprite;
    public UILabel star1Lab;
    public UILabel star2Lab;
    public UILabel star3Lab;

    public UISprite centerBattleSprite;
    public GameObject battleInfo1Object;
    public GameObject battleInfo2Object;

    public GameObject ad1Object;
    public GameObject ad2Object;
    public GameObject ad3Object;

    /// <summary>
    /// Templates read from star2Lab and star3Lab in Init. Open substitutes "%num%" in these copies
    /// rather than in the label text, so each Open starts from an unreplaced template; for example
    /// "Kick %num%" with MissionKickNumber 5 becomes "Kick 5".
    /// </summary>
    private string initRoundStr;
    private string initCrownStr;

    /// <summary>
    /// Set by OnRnBossConfirm the first time it runs; while it is non-null, later calls create
    /// nothing.
    /// </summary>
    private GameObject warningWeaponObject;
    /// <summary>
    /// Kept in step with UIRoleChoose.roleIsShow by OnChooseRoleShow and OnChooseRoleHide.
    /// </summary>
    public bool roleIsShow = false;
    public bool isUse;

    /// <summary>
    /// Layout positions of the six item slots, captured in Init; SetItemPosition moves the visible
    /// items into these slots in order.
    /// </summary>
    private Vector3[] itemsPosition;

    /// <summary>
    /// Last coin total read from battleInfoVO in UpdateData.
    /// </summary>
    private int coinNumber = 0;

    /// <summary>
    /// In editor configuration the HUD is deactivated and Init is skipped, so no buttons or event
    /// listeners are set up.
    /// </summary>
    private void Awake()
    {
        if (Config.isEditor)
        {
            this.gameObject.SetActive(false);
            return;
        }
        Init();
    }

    public override void Init()
    {
        base.Init();

        RegistEvents();

        // The debug button is visible in the Windows or macOS editor and in Debug, AdHoc and
        // QATest run modes, and hidden in any other mode.
        if (Application.platform == RuntimePlatform.WindowsEditor || Application.platform == RuntimePlatform.OSXEditor || Config.GameRunMode == Config.RunModel.Debug || Config.GameRunMode == Config.RunModel.AdHoc || Config.GameRunMode == Config.RunModel.QATest)
        {
            doomBtn.SetActive(true);
        }
        else
        {
            doomBtn.SetActive(false);
        }

        // Each string names one of the tap handlers below, so renaming a handler means changing
        // its string here as well.
        AddButtonMessage(playBtn, "OnPlayTap");
        AddButtonMessage(pauseBtn, "OnPauseTap");
        AddButtonMessage(retryBtn, "OnRetryTap");
        AddButtonMessage(returnBtn, "OnReturnTap");
        AddButtonMessage(doomBtn, "OnDoomTap");
        AddButtonMessage(helpBtn, "OnHelpTap");

        // The labels start at "0" so that the int.Parse calls in UpdateData read a number on the
        // first pass.
        coinLab.text = "0";
        item1Lab.text = "0";
        item2Lab.text = "0";
        item3Lab.text = "0";
        item4Lab.text = "0";
        item4Lab.text = "0";
        item5Lab.text = "0";
        item6Lab.text = "0";

        // Captured before Open replaces the label text, since Open needs the "%num%" placeholder
        // each time.
        initRoundStr = star2Lab.text;
        initCrownStr = star3Lab.text;

        // Index 0 to 5 matches item1 to item6; SetItemPosition relies on this order.
        itemsPosition = new Vector3[6];
        itemsPosition[0] = item1Object.transform.localPosition;
        itemsPosition[1] = item2Object.transform.localPosition;
        itemsPosition[2] = item3Object.transform.localPosition;
        itemsPosition[3] = item4Object.transform.localPosition;
        itemsPosition[4] = item5Object.transform.localPosition;
        itemsPosition[5] = item6Object.transform.localPosition;

        crownLab.text = "0";
        kickLab.text = "0";
    }

    public override void Open()
    {
        base.Open();

        // With bottomObject hidden, UpdateData returns early until OnPlayTap or OnWaveBegin shows
        // it again.
        playObject.SetActive(false);
        pauseObject.SetActive(false);
        battleInfoObject.SetActive(false);
        bottomObject.SetActive(false);

        if (advObject != null)
        {
            advObject.SetActive(false);
        }

        if (battleLabObject != null)
        {
            battleLabObject.SetActive(false);
        }

        // Places the role chooser off-screen at the top left.
        roleChooseObject.transform.localPosition = new Vector3(-300, 300, 0);
        // Sandbox and editor runs stop here, before user and stage data are read.
        if (Config.isSandBox || Config.isEditor)
        {
            return;
        }

        UserStageVO userStageVo = Global.UserData.GetUserStage(Global.CurrentStageInfo.stage_id);

        if (userStageVo != null)
        {
            // Rank.Number counts from 1, hence the -1. Each of the first three characters flags
            // one star; for example "101" lights stars 1 and 3 and leaves star 2 dark.
            string str = userStageVo.mission[Global.CurrentStageInfo.Rank.Number - 1];

            if (str.Substring(0, 1) == "1")
            {
                star1Sprite.spriteName = "StarLight";
            }
            else
            {
                star1Sprite.spriteName = "StarDark";
            }

            if (str.Substring(1, 1) == "1")
            {
                star2Sprite.spriteName = "StarLight";
            }
            else
            {
                star2Sprite.spriteName = "StarDark";
            }

            if (str.Substring(2, 1) == "1")
            {
                star3Sprite.spriteName = "StarLight";
            }
            else
            {
                star3Sprite.spriteName = "StarDark";
            }
        }

        // Fills the kick and crown mission targets into the templates captured in Init.
        star2Lab.text = initRoundStr.Replace("%num%", Global.CurrentStageInfo.Rank.MissionKickNumber.ToString());
        star3Lab.text = initCrownStr.Replace("%num%", Global.CurrentStageInfo.Rank.MissionCrownNumber.ToString());

        // Each ad panel is refreshed only when it is assigned.
        if (ad1Object != null)
        {
            ad1Object.GetComponent<UIAd>().UpdateData();
        }

        if (ad2Object != null)
        {
            ad2Object.GetComponent<UIAd>().UpdateData();
        }

        if (ad3Object != null)
        {
            ad3Object.GetComponent<UIAd>().UpdateData();
        }
    }

    public override void UpdateData()
    {
        base.UpdateData();

        // No refresh while the bottom panel is hidden; OnWaveBegin shows it before calling
        // UpdateData.
        if (!bottomObject.activeSelf)
        {
            return;
        }

        BattleInfoVO battleInfoVO = BattleController.Instance.battleInfoVO;

        // The coin counter animates on any change, up or down, or when its label is empty.
        if (string.IsNullOrEmpty(coinLab.text) || battleInfoVO.GetCoinNum() != int.Parse(coinLab.text))
        {
            UFactory.DigitalEffect(coinLab.gameObject, battleInfoVO.GetCoinNum(), 0.5f);
        }

        coinNumber = battleInfoVO.GetCoinNum();

        // Crown and kick counters animate only when the value rises above the label; when their
        // info panel is hidden, the text is set directly without animation.
        if (battleInfo1Object.activeSelf)
        {
            if (string.IsNullOrEmpty(crownLab.text) || battleInfoVO.crownNum > int.Parse(crownLab.text))
            {
                UFactory.DigitalEffect(crownLab.gameObject, battleInfoVO.crownNum, 0.5f);
            }
        }
        else
        {
            crownLab.text = battleInfoVO.crownNum.ToString();
        }

        if (battleInfo2Object.activeSelf)
        {
            if (string.IsNullOrEmpty(kickLab.text) || battleInfoVO.kickNum > int.Parse(kickLab.text))
            {
                UFactory.DigitalEffect(kickLab.gameObject, battleInfoVO.kickNum, 0.5f);
            }
        }
        else
        {
            kickLab.text = battleInfoVO.kickNum.ToString();
        }

        // The totals are written directly on every refresh.
        crownTotalLab.text = BattleController.Instance.battleInfoVO.battleCrownTotalNum.ToString();
        kickTotalLab.text = battleInfoVO.kickNumMax.ToString();

        // Boat stages show a fixed localized label; other stages join the area name with the
        // battle-number template.
        if (Global.CurrentStageInfo.IsBoatStage)
        {
            areaLab.text = L("labBoat");
        }
        else
        {
            areaLab.text = GameConfig.GetAreaById(Global.CurrentStageInfo.Stage.AreaId).Name + L("labBattleNumber").Replace("%num%", Global.CurrentStageInfo.Rank.Stage.Number.ToString());
        }

        // Each of the six counters works the same way: exp1 to exp3 feed items 1 to 3 and chest1
        // to chest3 feed items 4 to 6. A count above 0 shows the slot and animates its label when
        // the value differs, and a count of 0 hides the slot.
        if (battleInfoVO.exp1Num > 0)
        {
            item1Object.SetActive(true);
            if (battleInfoVO.exp1Num != int.Parse(item1Lab.text))
            {
                UFactory.DigitalEffect(item1Lab.gameObject, battleInfoVO.exp1Num, 0.5f);
            }
        }
        else
        {
            item1Object.SetActive(false);
        }

        if (battleInfoVO.exp2Num > 0)
        {
            item2Object.SetActive(true);
            if (battleInfoVO.exp2Num != int.Parse(item2Lab.text))
            {
                UFactory.DigitalEffect(item2Lab.gameObject, battleInfoVO.exp2Num, 0.5f);
            }
        }
        else
        {
            item2Object.SetActive(false);
        }

        if (battleInfoVO.exp3Num > 0)
        {
            item3Object.SetActive(true);
            if (battleInfoVO.exp3Num != int.Parse(item3Lab.text))
            {
                UFactory.DigitalEffect(item3Lab.gameObject, battleInfoVO.exp3Num, 0.5f);
            }
        }
        else
        {
            item3Object.SetActive(false);
        }

        if (battleInfoVO.chest1Num > 0)
        {
            item4Object.SetActive(true);
            if (battleInfoVO.chest1Num != int.Parse(item4Lab.text))
            {
                UFactory.DigitalEffect(item4Lab.gameObject, battleInfoVO.chest1Num, 0.5f);
            }
        }
        else
        {
            item4Object.SetActive(false);
        }

        if (battleInfoVO.chest2Num > 0)
        {
            item5Object.SetActive(true);
            if (battleInfoVO.chest2Num != int.Parse(item5Lab.text))
            {
                UFactory.DigitalEffect(item5Lab.gameObject, battleInfoVO.chest2Num, 0.5f);
            }
        }
        else
        {
            item5Object.SetActive(false);
        }

        if (battleInfoVO.chest3Num > 0)
        {
            item6Object.SetActive(true);
            if (battleInfoVO.chest3Num != int.Parse(item6Lab.text))
            {
                UFactory.DigitalEffect(item6Lab.gameObject, battleInfoVO.chest3Num, 0.5f);
            }
        }
        else
        {
            item6Object.SetActive(false);
        }

        // Fraction of monster HP left; for example 300 of 1200 gives 0.25. The slider animates
        // only when its value differs from this fraction.
        if (monsterTotalHPSlider.sliderValue != (float)battleInfoVO.allMonsterHp / (float)battleInfoVO.allMonsterHpTotal)
        {
            UFactory.SliderEffect(monsterTotalHPSlider.gameObject, (float)battleInfoVO.allMonsterHp / (float)battleInfoVO.allMonsterHpTotal);
        }

        // Shown as battle number over total, for example "2/3".
        battleLab.text = battleInfoVO.battleNum.ToString() + "/" + battleInfoVO.battleTotalNum.ToString();
        // Runs after the item visibility above has been set, so the visible items are packed into
        // the first slots.
        SetItemPosition();
    }

    /// <summary>
    /// Restores the playing layout, slides the role chooser from (-350, 350) to the origin and
    /// resumes the battle.
    /// </summary>
    private void OnPlayTap() {
        playObject.SetActive(true);
        pauseObject.SetActive(false);
        battleInfoObject.SetActive(false);
        bottomObject.SetActive(true);
        advObject.SetActive(false);

        roleChooseObject.transform.localPosition = new Vector3 (-350, 350, 0);
        TweenPosition.Begin(roleChooseObject, 0.3f, Vector3.zero);

        BattleController.Instance.SetBattlePause(false);
    }

    /// <summary>
    /// Drops the info panel from y 300 to -45, slides the pause panel in from the right and moves
    /// the role chooser out, then pauses the battle.
    /// </summary>
    private void OnPauseTap()
    {
        playObject.SetActive(false);
        pauseObject.SetActive(true);
        battleInfoObject.SetActive(true);
        bottomObject.SetActive(false);
        advObject.SetActive(true);

        battleInfoObject.transform.localPosition = new Vector3(-175, 300, 0);
        TweenPosition.Begin(battleInfoObject, 0.3f, new Vector3(-175, -45, 0));

        pauseObject.transform.localPosition = new Vector3(172, 0, 0);
        TweenPosition.Begin(pauseObject, 0.3f, new Vector3 (-172, 0, 0));

        roleChooseObject.transform.localPosition = Vector3.zero;
        TweenPosition.Begin(roleChooseObject, 0.5f, new Vector3(-350, 350, 0));

        BattleController.Instance.SetBattlePause(true);

        // The ads stay hidden while the 0.3 s tweens run; OnPauseTapTweenEnd shows them again.
        if(ad1Object != null)
        {
            ad1Object.SetActive(false);
        }

        if (ad2Object != null)
        {
            ad2Object.SetActive(false);
        }

        if (ad3Object != null)
        {
            ad3Object.SetActive(false);
        }

        // Invoked by name after the same 0.3 s as the tweens, so the method name must match this
        // string.
        Invoke("OnPauseTapTweenEnd", 0.3f);
    }

    private void OnPauseTapTweenEnd()
    {
        if (ad1Object != null)
        {
            ad1Object.SetActive(true);
        }

        if (ad2Object != null)
        {
            ad2Object.SetActive(true);
        }

        if (ad3Object != null)
        {
            ad3Object.SetActive(true);
        }
    }

    private void OnRetryTap()
    {
        SendEvent("retry_battle");
    }

    private void OnHelpTap()
    {
        GUIController.Instance.OnHelpOpen();
    }

    private void OnReturnTap()
    {
        // Opens a confirmation dialog; OnConfirmReturn runs when the user confirms.
        Confirm(L("confirmReturnToArea"), OnConfirmReturn);
    }

    /// <summary>
    /// Sends "quit_battle" and returns true to the Confirm dialog.
    /// </summary>
    private bool OnConfirmReturn(object obj)
    {
        SendEvent("quit_battle");

        return true;
    }

    /// <summary>
    /// Reached only through the debug button that Init shows in development modes.
    /// </summary>
    private void OnDoomTap() {
        Doom.Instance.Active = true;
    }

    /// <summary>
    /// Packs the active items into the first slots in the fixed order 1 to 6; for example, with
    /// only items 2 and 5 active, item2 takes slot 0 and item5 takes slot 1. Inactive items keep
    /// their position, and since at most six objects are queued, the index stays inside
    /// itemsPosition.
    /// </summary>
    private void SetItemPosition()
    {
        Queue queue = new Queue();
        if (item1Object.activeSelf)
        {
            queue.Enqueue(item1Object);
        }
        if (item2Object.activeSelf)
        {
            queue.Enqueue(item2Object);
        }
        if (item3Object.activeSelf)
        {
            queue.Enqueue(item3Object);
        }
        if (item4Object.activeSelf)
        {
            queue.Enqueue(item4Object);
        }
        if (item5Object.activeSelf)
        {
            queue.Enqueue(item5Object);
        }
        if (item6Object.activeSelf)
        {
            queue.Enqueue(item6Object);
        }

        int positionIndex = 0;
        while (queue.Count > 0)
        {
            GameObject item = queue.Dequeue() as GameObject;
            item.transform.localPosition = itemsPosition[positionIndex];
            positionIndex++;
        }
    }

    public void OnWaveBegin()
    {
        // Help page 5 opens only on stage 10201, in battle 1, when a record for that stage exists
        // and its first mission string is "000", meaning no stars have been earned on that rank.
        if (Global.CurrentStageInfo.stage_id == 10201 && Global.UserData.GetUserStage(10201) != null && Global.UserData.GetUserStage(10201).mission[0] == "000" && BattleController.Instance.battleInfoVO.battleNum == 1) {
            GUIController.Instance.OnHelpChildOpen(5, false, null, true);
        }

        // bottomObject has to be active before UpdateData at the end of this method, or UpdateData
        // would return early.
        bottomObject.SetActive(true);
        bottomItemsObject.SetActive(true);
        bottomHpObject.SetActive(true);

        pauseObject.SetActive(false);
        coinObject.SetActive(true);

        playObject.SetActive(true);
        // The play panel slides from x 172 to -172, and the HP bar slides in from just past the
        // screen's right edge (iScreenWidth + 33) to x 33.
        playObject.transform.localPosition = new Vector3(172, 0, 0);
        TweenPosition.Begin(playObject, 0.5f, new Vector3(-172, 0, 0));

        bottomHpObject.transform.localPosition = new Vector3(iScreenWidth + 33, 104, 0);
        // When the HP tween finishes, OnWaveBegin_Complete activates both panels again.
        TweenPosition.Begin(bottomHpObject, 0.5f, new Vector3(33, 104, 0)).onFinished = OnWaveBegin_Complete;

        UpdateData();
    }
    void OnWaveBegin_Complete(UITweener tweener)
    {
        playObject.SetActive(true);
        bottomHpObject.SetActive(true);
    }

    /// <summary>
    /// Reverses the OnWaveBegin slides; OnWaveEnd_Complete runs when the HP bar tween ends.
    /// </summary>
    public void OnWaveEnd() {
        playObject.transform.localPosition = new Vector3(-172, 0, 0);
        TweenPosition.Begin(playObject, 0.5f, new Vector3(172, 0, 0));

        bottomHpObject.transform.localPosition = new Vector3(33, 104, 0);
        TweenPosition.Begin(bottomHpObject, 0.5f, new Vector3(iScreenWidth + 33, 104, 0)).onFinished = OnWaveEnd_Complete;

        // Tutorial values 1, 2 and 4 each map battles 1 to 3 to a tracking label; any other
        // tutorial value or battle number sends nothing.
        if (Global.UserData.tutorial == 1)
        {
            switch (BattleController.Instance.battleInfoVO.battleNum)
            {
                case 1:
                    GAIState.Send("tutorial", "NU-11-battle1-end");
                    break;
                case 2:
                    GAIState.Send("tutorial", "NU-13-battle2-end");
                    break;
                case 3:
                    GAIState.Send("tutorial", "NU-15-battle3-end");
                    break;
            }
        }

        if (Global.UserData.tutorial == 2)
        {
            switch (BattleController.Instance.battleInfoVO.battleNum)
            {
                case 1:
                    GAIState.Send("tutorial", "NU-20-battle4-end");
                    break;
                case 2:
                    GAIState.Send("tutorial", "NU-22-battle5-end");
                    break;
                case 3:
                    GAIState.Send("tutorial", "NU-24-battle6-end");
                    break;
            }
        }

        if (Global.UserData.tutorial == 4)
        {
            switch (BattleController.Instance.battleInfoVO.battleNum)
            {
                case 1:
                    GAIState.Send("tutorial", "NU-30-battle7-end");
                    break;
                case 2:
                    GAIState.Send("tutorial", "NU-32-battle8-end");
                    break;
                case 3:
                    GAIState.Send("tutorial", "NU-34-battle9-end");
                    break;
            }
        }
    }

    void OnWaveEnd_Complete(UITweener tweener) {
        playObject.SetActive(false);

        // Items, coins and HP are hidden between battles, but on the final battle (battleNum equal
        // to battleTotalNum) they stay visible.
        if (BattleController.Instance.battleInfoVO.battleNum != BattleController.Instance.battleInfoVO.battleTotalNum)
        {
            bottomItemsObject.SetActive(false);
            coinObject.SetActive(false);
            bottomHpObject.SetActive(false);
        }
    }

    /// <summary>
    /// Ignored while the pause panel is showing. Otherwise the chooser slides from (-350, 350) to
    /// (15, 0) in 0.15 s, and DelayRoleShow calls CalibratedPosition 0.2 s later, after the tween
    /// has ended.
    /// </summary>
    public void OnChooseRoleShow()
    {
        if (pauseObject != null && pauseObject.activeSelf)
        {
            return;
        }

        if (roleChooseObject != null)
        {
            roleIsShow = true;
            roleChooseObject.transform.localPosition = new Vector3(-350, 350, 0);
            TweenPosition.Begin(roleChooseObject, 0.15f, new Vector3(15, 0, 0));

            UIRoleChoose roleChoose = roleChooseObject.GetComponent<UIRoleChoose>();
            roleChoose.roleIsShow = true;

            // The newer-player help is shown only while isNewerShowed is false.
            if (!roleChoose.isNewerShowed)
            {
                roleChoose.ShowNewerHelp();
            }

            playObject.SetActive(true);
            Invoke("DelayRoleShow", 0.2f);
        }
    }
    void DelayRoleShow()
    {
        roleChooseObject.GetComponent<UIRoleChoose>().CalibratedPosition();
    }

    /// <summary>
    /// Ignored while paused; slides the chooser back from (15, 0) to (-350, 350) and hides the play
    /// panel.
    /// </summary>
    public void OnChooseRoleHide() {
        if (pauseObject != null && pauseObject.activeSelf)
        {
            return;
        }

        if (roleChooseObject != null)
        {
            roleIsShow = false;

            roleChooseObject.transform.localPosition = new Vector3(15, 0, 0);
            TweenPosition.Begin(roleChooseObject, 0.3f, new Vector3(-350, 350, 0));

            UIRoleChoose roleChoose = roleChooseObject.GetComponent<UIRoleChoose>();
            roleChoose.roleIsShow = false;

            playObject.SetActive(false);
        }
    }

    /// <summary>
    /// The label type decides what is shown. Normal uses a sprite named after the battle number
    /// (for example "2") that slides in from the right and starts leaving after 2 s. LastBattle
    /// opens a BOSS warning view, ExtraBattle opens an RNBOSS one, and both switch the music.
    /// </summary>
    public void OnBattleLabelShow()
    {
        GameObject UIWarningGameObject = null;
        UIWarningView warningView = null;

        switch (BattleController.Instance.battleInfoVO.currentBattleLabelType)
        {
            case BattleController.BattleLabelType.Normal:
                centerBattleSprite.spriteName = BattleController.Instance.battleInfoVO.battleNum.ToString();
                battleLabObject.SetActive(true);
                battleLabObject.transform.localPosition = new Vector3(iScreenWidth, 50, 0);
                TweenPosition.Begin(battleLabObject, 0.3f, new Vector3(0, 50, 0));
                // OnBattleLabelHide slides the label out, and OnBattleLabelClose deactivates it
                // 0.3 s later.
                Invoke("OnBattleLabelHide", 2.0f);
                
                if(Global.UserData.tutorial == 1)
                {
                    switch (BattleController.Instance.battleInfoVO.battleNum)
                    {
                        case 1:
                            GAIState.Send("tutorial", "NU-10-battle1-start");
                            break;
                        case 2:
                            GAIState.Send("tutorial", "NU-12-battle2-start");
                            break;
                    }
                }

                if (Global.UserData.tutorial == 2)
                {
                    switch (BattleController.Instance.battleInfoVO.battleNum)
                    {
                        case 1:
                            GAIState.Send("tutorial", "NU-19-battle4-start");
                            break;
                        case 2:
                            GAIState.Send("tutorial", "NU-21-battle5-start");
                            break;
                    }
                }

                if (Global.UserData.tutorial == 4)
                {
                    switch (BattleController.Instance.battleInfoVO.battleNum)
                    {
                        case 1:
                            GAIState.Send("tutorial", "NU-29-battle7-start");
                            break;
                        case 2:
                            GAIState.Send("tutorial", "NU-31-battle8-start");
                            break;
                    }
                }

                break;

            case BattleController.BattleLabelType.LastBattle:
                UIWarningGameObject = UIGameRoot.Add("UI/UIWarning");
                warningView = UIWarningGameObject.GetComponent<UIWarningView>();
                warningView.type = UIWarningView.Type.BOSS;
                warningView.Open();
                AudioController.Instance.OpenMusic(AudioController.MainMusicType.RNBOSS);

                switch (Global.UserData.tutorial)
                {
                    case 1:
                        GAIState.Send("tutorial", "NU-14-battle3-start");
                        break;
                    case 2:
                        GAIState.Send("tutorial", "NU-23-battle6-start");
                        break;
                    case 4:
                        GAIState.Send("tutorial", "NU-33-battle9-start");
                        break;
                }

                break;

            case BattleController.BattleLabelType.ExtraBattle:
                UIWarningGameObject = UIGameRoot.Add("UI/UIWarning");
                warningView = UIWarningGameObject.GetComponent<UIWarningView>();
                warningView.type = UIWarningView.Type.RNBOSS;
                AudioController.Instance.OpenMusic(AudioController.MainMusicType.RNBOSS);
                warningView.Open();
                break;
        }

        // The coroutine is started by name, so the string must match OnFirstBattleBegin.
        if (BattleController.Instance.battleInfoVO.battleNum == 1)
        {
            StartCoroutine("OnFirstBattleBegin");
        }

        // For tutorial values up to 7, the stats id depends on the stage and battle: 10101 gives 1
        // to 3, 10102 gives 5 to 7 and 10103 gives 10 to 12. Any other stage or battle number
        // leaves the id at 0, and it is still sent.
        if(Global.UserData.tutorial <= 7)
        {
            int id = 0;
            switch (Global.CurrentStageInfo.stage_id)
            {
                case 10101:
                    switch (BattleController.Instance.battleInfoVO.battleNum)
                    {
                        case 1:
                            id = 1;
                            break;
                        case 2:
                            id = 2;
                            break;
                        case 3:
                            id = 3;
                            break;
                    }
                    break;
                case 10102:
                    switch (BattleController.Instance.battleInfoVO.battleNum)
                    {
                        case 1:
                            id = 5;
                            break;
                        case 2:
                            id = 6;
                            break;
                        case 3:
                            id = 7;
                            break;
                    }
                    break;
                case 10103:
                    switch (BattleController.Instance.battleInfoVO.battleNum)
                    {
                        case 1:
                            id = 10;
                            break;
                        case 2:
                            id = 11;
                            break;
                        case 3:
                            id = 12;
                            break;
                    }
                    break;
            }            
            GameAPI.SaveStats(id, Global.UserData.tutorial);
        }
    }

    /// <summary>
    /// Slides the label from the centre to the left edge over 0.3 s, then closes it.
    /// </summary>
    public void OnBattleLabelHide() {
        battleLabObject.transform.localPosition = new Vector3(0, 50, 0);
        TweenPosition.Begin(battleLabObject, 0.3f, new Vector3(-iScreenWidth, 50, 0));
        Invoke("OnBattleLabelClose", 0.3f);
    }

    void OnBattleLabelClose() {
        battleLabObject.SetActive(false);
    }

    /// <summary>
    /// Sequence: on stage 10101 rank 1 the story dialog opens first. The info panel then slides
    /// down for 0.2 s, stays for 1.8 s, slides up and is deactivated 0.5 s later. After that a
    /// princess info popup grows from 0.1 to full scale over 0.3 s, stays for 2 s, shrinks, and is
    /// destroyed after 0.3 s.
    /// </summary>
    IEnumerator OnFirstBattleBegin ()
    {
        if (Global.CurrentStageInfo.stage_id == 10101 && Global.CurrentStageInfo.Rank.Number == 1) {
            GUIController.Instance.OnStoryDialogOpen(1, null);
        }

        battleInfoObject.SetActive(true);
        battleInfoObject.transform.localPosition = new Vector3(0, 300, 0);
        TweenPosition.Begin(battleInfoObject, 0.2f, new Vector3(0, -45, 0));

        yield return new WaitForSeconds(1.8f);

        battleInfoObject.transform.localPosition = new Vector3(0, 45, 0);
        TweenPosition.Begin(battleInfoObject, 0.2f, new Vector3(0, 300, 0));

        yield return new WaitForSeconds(0.5f);
        battleInfoObject.SetActive(false);

        GameObject princessObject = CreateGameObject ("UI/UIPrincessInfo");
        princessObject.transform.parent = this.transform;
        princessObject.transform.localPosition = Vector3.zero;
        princessObject.transform.localScale = Vector3.one * 0.1f;

        // The "My" and "Helper" child labels are left empty when there is no effect. The helper's
        // text needs a non-null helper with uid above 0 and an effect number above 0.
        if (Global.UserData.PrincessEffectNumber > 0) {
            princessObject.transform.FindChild("My").GetComponent<UILabel>().text = Global.UserData.PrincessEffect;
        } else {
            princessObject.transform.FindChild("My").GetComponent<UILabel>().text = string.Empty;
        }

        if (Global.CurrentStageInfo.helper != null && Global.CurrentStageInfo.helper.uid > 0 && Global.CurrentStageInfo.helper.PrincessEffectNumber > 0) {
            princessObject.transform.FindChild("Helper").GetComponent<UILabel>().text = Global.CurrentStageInfo.helper.PrincessEffect;
        } else {
            princessObject.transform.FindChild("Helper").GetComponent<UILabel>().text = string.Empty;
        }

        TweenScale.Begin (princessObject, 0.3f, Vector3.one);

        yield return new WaitForSeconds(2.0f);
        TweenScale.Begin (princessObject, 0.3f, Vector3.one * 0.1f);

        yield return new WaitForSeconds(0.3f);
        Destroy (princessObject);
    }

    /// <summary>
    /// Animates the coin label down to 0 over 1 s.
    /// </summary>
    public void ReductionCoin()
    {
        UFactory.DigitalEffect(coinLab.gameObject, 0, 1.0f);
    }

    /// <summary>
    /// The warning view is created only once. While warningWeaponObject exists, later calls are
    /// ignored and their callbacks are never stored.
    /// </summary>
    public void OnRnBossConfirm(GUIController.BtnCallBack callback) {
        if (warningWeaponObject == null) {
            warningWeaponObject = UIGameRoot.Add("UI/UIWarningWeapon");
            UIWarningWeaponView uiWarningWeaponView = warningWeaponObject.GetComponent<UIWarningWeaponView>();
            uiWarningWeaponView.fightCallBack = callback;
            uiWarningWeaponView.Open();
        }
    }

    /// <summary>
    /// Invokes the callback at once with null, without showing any help.
    /// </summary>
    public void OnBattleHelp(GUIController.BtnCallBack callback) {
        callback(null);
    }

    public void RestartBattle() {
        roleChooseObject.GetComponent<UIRoleChoose>().UpdateData();
    }

    public void ShowUIBottom() {
        bottomObject.SetActive(true);
    }

    public void HideUIBottom() {
        bottomObject.SetActive(false);
    }

    /// <summary>
    /// Every "update_battle_info" event triggers a full UpdateData refresh.
    /// </summary>
    private void RegistEvents() {
        AddListener("update_battle_info", _OnUpdateBattleInfo);
    }

    private void _OnUpdateBattleInfo(object obj) {
        UpdateData();
    }
}
