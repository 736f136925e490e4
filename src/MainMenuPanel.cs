/*
 * Drives the main menu as a three-state panel that swaps between two button groups. Awake finds
 * the GroupMain and GroupPrepare children and binds six main buttons and three sub buttons, so
 * every click reaches OnButtonClick with the clicked object; it then sets the state to Close.
 * SetPanelState activates or deactivates the whole hierarchy and shows one group while hiding the
 * other. The Prepare button is the only button click that changes state.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// 主菜单面板控制：按钮交互，动作组控制
/// </summary>
public class MainMenuPanel : GUIBasePanel {

    public enum PanelState
    {
        Close = 0,
        Main,
        Prepare
    }

    //存储：公共按钮名称
    private const string GroupMain = "GroupMain";
    private const string GroupPrepare = "GroupPrepare";
    
    //主界面按钮名称：
    private const string UIButtonPrepareName = "ButtonPrepare";
    private const string UIButtonUpgradeName = "ButtonUpgrade";
    private const string UIButtonFriendName = "ButtonFriend";
    private const string UIButtonSellName = "ButtonSell";
    private const string UIButtonSlotName = "ButtonSlot";
    private const string UIButtonMoreName = "ButtonMore";

    //二级按钮名称：
    private const string SubButtonEquipName     = "ButtonEquip";
    private const string SubButtonMemberName    = "ButtonMember";
    private const string SubButtonQuestName     = "ButtonQuest";

    //存放各子面板
    private GameObject _groupMainNode;
    private GameObject _groupPrepareNode;

    //存放按钮脚本：
    private GUIButtonGroup _groupPrepare;
    private GUIButtonGroup _groupMain;

    //API提供位置计算
    private Vector3 _testPos;



    //面板状态类
    private PanelState _state;
    
	void Awake()
    {
        // Binding comes before Init so the groups exist; Init only resets the state and does not
        // touch them.
        BindAssets();

        Init();
    }

    //外部接口：设置面板状态
    public void SetPanelState(PanelState state)
    {
        switch (state)
        {
            case PanelState.Close:
                // Close only deactivates the hierarchy and does not call Hide on either group.
                gameObject.SetActiveRecursively(false);
                break;

            case PanelState.Main:
                // Main also calls this panel's own Show before activation, which the Prepare
                // branch does not.
                Show();

                gameObject.SetActiveRecursively(true);
                // Showing the main group replays the scale tween on each of its bound buttons.
                _groupMain.Show();
                _groupPrepare.Hide();

                break;

            case PanelState.Prepare:
                Debug.Log("------->>>> Show Prepare Panel---------");

                gameObject.SetActiveRecursively(true);
                _groupPrepare.Show();
                _groupMain.Hide();

                break;
        }

        _state = state;
    }

    //外部接口：获取面板状态
    public PanelState GetPanelState()
    {
        return _state;
    }
       
    //-------------------私有函数：
    //绑定按钮
    private void BindAssets()
    {
        Debug.Log("+++++MainMenuPanel: Bind Assets+++++");

        //获取节点对象
        _groupMainNode = gameObject.transform.Find(GroupMain).gameObject;
        _groupPrepareNode = gameObject.transform.Find(GroupPrepare).gameObject;

        //获取子节点
        _groupMain = GetChildAsset(GroupMain).gameObject.GetComponent<GUIButtonGroup>();
        
        if (_groupMain != null)
        {
            List<string> btnNameList = new List<string>(6)
            {
                UIButtonPrepareName,
                UIButtonUpgradeName,
                UIButtonFriendName,
                UIButtonSellName,
                UIButtonSlotName,
                UIButtonMoreName
            };

            // Passing this panel's own object as target routes clicks, by method name, to the
            // private OnButtonClick below.
            _groupMain.BindButtonList(btnNameList, gameObject, "OnButtonClick");
        }
        
        _groupPrepare = GetChildAsset(GroupPrepare).gameObject.GetComponent<GUIButtonGroup>();

        if (_groupPrepare != null)
        {
            List<string> btnNameList = new List<string>(3)
            {
                SubButtonEquipName,
                SubButtonMemberName,
                SubButtonQuestName
            };
            
            _groupPrepare.BindButtonList(btnNameList, gameObject, "OnButtonClick");
        }
    }

    //初始化类
    private void Init()
    {
        _state = PanelState.Close;

        Debug.Log("Test Pos >>>>>>>>>>>>>>>" + _testPos);
    }

    //按钮回调函数
    private void OnButtonClick(GameObject target)
    {
        // Cases match on the clicked child's object name, so each constant must equal a child name
        // in the hierarchy; only the Prepare button changes panel state.
        switch (target.name)
        {
            //Main
            case UIButtonPrepareName:
                Debug.Log("______Prepare______");
                SetPanelState(PanelState.Prepare);
                break;

            case UIButtonUpgradeName:

                break;

            case UIButtonFriendName:
                
                break;

                
            case UIButtonSellName:
                
                break;

                
            case UIButtonSlotName:
               
                break;

                
            case UIButtonMoreName:
                
                break;

            //Prepare
            case SubButtonEquipName:
                
                break;

                
            case SubButtonMemberName:
                Debug.Log("----------SetMember------------");   
                break;

                
            case SubButtonQuestName:

                break;

        }
    }
}
