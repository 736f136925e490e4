using UnityEngine;

/// <summary>
/// Main menu (prefab UI/UIMenu), opened over the home screen by UIMainview.OnMainTap, which pauses
/// the game. Main icon 1 shows the hero group (hero, evolve, sell), main icon 2 the follower group
/// (followers, follower upgrade), main icon 3 opens the summon screen, main icon 4 shows the friend
/// group (friend list, add friend, mail, ranking) and main icon 5 the other group (my info,
/// achievements, bonus, other). Screens open over the menu, which stays open until its close button
/// hides it and resumes the game.
/// </summary>
public class UIMenuView : UIElement
{
    public GameObject closeObject;
    public GameObject mainIcon1Object;
    public GameObject mainIcon2Object;
    public GameObject mainIcon3Object;
    public GameObject mainIcon4Object;
    public GameObject mainIcon5Object;

    // The icon groups; their buttons are the children Icon1, Icon2 ...
    public GameObject infoObject;
    public GameObject memberObject;
    public GameObject friendObject;
    public GameObject otherObject;

    public GameObject evolveTipObject;
    public GameObject mailTipObject;

    void Awake()
    {
        Init();
    }

    public override void Init()
    {
        base.Init();

        AddButtonMessage(closeObject, "OnCloseTap");
        AddButtonMessage(mainIcon1Object, "OnMainIcon1Tap");
        AddButtonMessage(mainIcon2Object, "OnMainIcon2Tap");
        AddButtonMessage(mainIcon3Object, "OnMainIcon3Tap");
        AddButtonMessage(mainIcon4Object, "OnMainIcon4Tap");
        AddButtonMessage(mainIcon5Object, "OnMainIcon5Tap");

        AddIconMessages(infoObject, "OnInfoIcon", 3);
        AddIconMessages(memberObject, "OnMemberIcon", 2);
        AddIconMessages(friendObject, "OnFriendIcon", 4);
        AddIconMessages(otherObject, "OnOtherIcon", 4);
    }

    void AddIconMessages(GameObject group, string method, int count)
    {
        for (int i = 1; i <= count; i++)
        {
            AddButtonMessage(group.transform.FindChild("Icon" + i).gameObject, method + i + "Tap");
        }
    }

    public override void Open()
    {
        base.Open();
        ShowGroup(null);
        UpdateData();
        TutorialController.Instance.OnDo("tutorial_menu_open");
    }

    /// <summary>
    /// Badges: weapons ready to evolve and unread mail.
    /// </summary>
    public override void UpdateData()
    {
        base.UpdateData();

        int evolveCount = 0;
        foreach (UserWeaponVO uw in Global.UserData.user_weapon)
        {
            if (uw.max_flg == 1)
            {
                evolveCount++;
            }
        }
        int mailCount = 0;
        foreach (MessageVO message in Global.UserData.user_message)
        {
            if (message.is_new && !message.is_hide)
            {
                mailCount++;
            }
        }
        SetTip(evolveTipObject, evolveCount);
        SetTip(mailTipObject, mailCount);
    }

    void SetTip(GameObject tipObject, int count)
    {
        tipObject.SetActive(count > 0);
        if (count > 0)
        {
            tipObject.GetComponentInChildren<UILabel>().text = count.ToString();
        }
    }

    void ShowGroup(GameObject group)
    {
        infoObject.SetActive(infoObject == group);
        memberObject.SetActive(memberObject == group);
        friendObject.SetActive(friendObject == group);
        otherObject.SetActive(otherObject == group);
    }

    public void OnCloseTap()
    {
        gameObject.SetActive(false);
        GUIController.Instance.GameStart();
    }

    public void OnMainIcon1Tap()
    {
        ShowGroup(infoObject);
        TutorialController.Instance.OnDo("tutorial_menu_hero_open");
    }

    public void OnMainIcon2Tap()
    {
        ShowGroup(memberObject);
        TutorialController.Instance.OnDo("tutorial_menu_follower_open");
    }

    public void OnMainIcon3Tap()
    {
        GUIController.Instance.OnGachaOpen();
    }

    public void OnMainIcon4Tap()
    {
        ShowGroup(friendObject);
    }

    public void OnMainIcon5Tap()
    {
        ShowGroup(otherObject);
    }

    public void OnInfoIcon1Tap()
    {
        GUIController.Instance.OnHeroOpen(GameAPI.LoadingMyInfo());
    }

    public void OnInfoIcon2Tap()
    {
        GUIController.Instance.OnEvolveOpen();
    }

    public void OnInfoIcon3Tap()
    {
        GUIController.Instance.OnSellItemOpen();
    }

    public void OnMemberIcon1Tap()
    {
        GUIController.Instance.OnFollowerOpen();
    }

    public void OnMemberIcon2Tap()
    {
        GUIController.Instance.OnFollowerUpgradeOpen();
    }

    public void OnFriendIcon1Tap()
    {
        GUIController.Instance.OnFriendListOpen();
    }

    public void OnFriendIcon2Tap()
    {
        GUIController.Instance.OnAddFriendOpen();
    }

    public void OnFriendIcon3Tap()
    {
        GUIController.Instance.OnMailOpen();
    }

    public void OnFriendIcon4Tap()
    {
        GUIController.Instance.OnRankingOpen();
    }

    public void OnOtherIcon1Tap()
    {
        GUIController.Instance.OnMyInfoOpen();
    }

    public void OnOtherIcon2Tap()
    {
        GUIController.Instance.OnAchievementOpen();
    }

    public void OnOtherIcon3Tap()
    {
        GUIController.Instance.OnBonusOpen();
    }

    public void OnOtherIcon4Tap()
    {
        GUIController.Instance.OnOtherOpen();
    }
}
