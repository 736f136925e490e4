/*
 * Lets the player assign mercenaries to six slots and swap them, then reports on close. Awake
 * finds the info panel and binds the close button, and Start prepares the slots; SetMercenaryData
 * must follow Start because it writes into the slot list Start builds. Clicking a middle slot
 * selects it and opens the info panel, and a second slot click swaps the two slots. Picking a card
 * while a slot is selected moves that mercenary into the slot. Every move rewrites LocationIndex
 * on the data objects, and the close handler logs those values before it calls OnSaveMercData.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// GUI交互界面：佣兵设置面板 负责面板综合初始化、交互
/// </summary>
public class MercSettingPanel : GUIBasePanel
{
    #region 代理
    /// <summary>
    /// Save mercenary data.
    /// 保存佣兵数据至Player
    /// </summary>
    public delegate void SaveMercenaryData();

    #endregion

    #region 代理       
    //静态变量定义===> 交互命名
    //关闭面板
    private const string ButtonCloseName = "ButtonClose";


    //加载数据到Player;  <event>
    public SaveMercenaryData OnSaveMercData;

    #endregion


    //MSlot列表
    private List<MercSlotItem> _slotItemList;
    //当前MSlot记录,用于保存选中的MSlot
    private MercSlotItem _curSelectSlot;

    private List<UserMercenaryVO> _userMercList;

    //佣兵数据面板--调用InfoItem
    private MercInfoPanel _infoPanel;

    //用于计算Style的大小
    private int _maxSlotNum = 6;

    void Awake()
    {
        BindAssets();
    }

    void Start()
    {
        Init();
    }

    #region 外部提供设口：
    //供外部调用：显示数据
    public void SetHeroData()
    {

    }

    //更新佣兵数据
    public void SetMercenaryData(List<UserMercenaryVO> mercVOList)
    {
        _userMercList = mercVOList;
        InitInfoPanel();
    }

    #endregion

    //私有函数成分
    //初始化MainMenu
    private void Init()
    {
        InitSlotItems();
    }

    #region 素材绑定、信息填充
    //绑定界面元素
    private void BindAssets()
    {
        //暂时将InfoPanel，作为自定义组建==>
        _infoPanel = gameObject.transform.FindChild("MercScrollPanel").GetComponent<MercInfoPanel>();

        Debug.Log("InfoPanel: " + _infoPanel);

        //基类-onButtonClick
        BindButtonEvent(ButtonCloseName, "OnButtonClick");
    }

    //统一绑按钮回调
    private void OnButtonClick(GameObject target)
    {
        switch (target.name)
        {
            case ButtonCloseName:
                OnClosePanel();
                break;
        }
    }
    #endregion

    #region 交互处理: No Drag、拖动、Change
    //由MSlot经过Init，统一调用LoadSlot加载数据
    private void InitSlotItems()
    {
        //Items资源已经由预制体实例化，初始化对应信息
        _slotItemList = new List<MercSlotItem>();

        // Slot 0 gets a fixed head sprite and slot 5 an empty look. Neither gets a click listener,
        // so only slots 1 to 4 can be selected or swapped by clicking.
        for (int i = 0; i < _maxSlotNum; i++)
        {
            //私有变量、类：挂载并设置脚本内部方法
            MercSlotItem item = gameObject.transform.FindChild("MercSlotGroup/MercSlot_" + i).GetComponent<MercSlotItem>();

            item.itemId = i;
                        
            // The level label starts as the slot index, for example "Lv 3" for slot 3, until a
            // data object overwrites it.
            item.SetLevel(i);

            //第一个和最后一个不需要交互-->自身点击时，显示MInfoPanel，+++设置完毕，更新Graph
            if (i == 0)
            {

                //temp 设置剑客基础图标：
                item.SetHeadImage("job" + 1);
            }
            else if (i == _maxSlotNum - 1)
            {
                //最后一个填充空闲头像状态..
                item.SetEmptySlot();
            }
            else
            {
                //显示+左键 MItemPanel；  
                item.SetButtonListener(gameObject, "OnSlotClick");
                item.HideSelected();

                //可添加佣兵头像
                item.SetEmptySlot();
            }
            
            _slotItemList.Add(item);
        }
    }


    //[核心功能]:Item交互功能
    private void OnSlotClick(GameObject target)
    {

        // The first click stores the slot and marks it. The next click swaps the two slots if they
        // differ, then clears the mark and the selection either way.
        MercSlotItem slot = target.GetComponent<MercSlotItem>();
        Debug.Log("Click Slot: " + slot.itemId);

        bool isSelected = false;
        if (slot != null)
        {
            //已选择MSlot时，切换
            if (_curSelectSlot != null)
            {
                //是否是同一slot：
                if (_curSelectSlot != slot)
                {
                    //slot交互
                    ChangeSlots(_curSelectSlot, slot);

                    //不是Same:
                    slot.HideSelected();
                }
                else
                {
                    Debug.Log("Same Slot");
                }

                _curSelectSlot.HideSelected();
                _curSelectSlot = null;

            }
            else
            {
                //第一次选择：存储第一个Slot
                slot.ShowSelected();
                // Only a fresh selection shows the info panel; every other click, including the
                // one that deselects, hides it.
                isSelected = true;
                _curSelectSlot = slot;
               
            }
        }

        //根据状态设置MercInfoPanel对应的动效...
        if (_infoPanel != null)
        {
            if (isSelected == true)
            {
                _infoPanel.Show();
            }
            else
            {
                _infoPanel.Hide();
            }
        }
    }

    //交换slot信息：
    private void ChangeSlots(MercSlotItem slotA, MercSlotItem slotB)
    {
        // Exchanges the two data objects, then rewrites each one's LocationIndex to its new slot's
        // itemId; a slot left with null is shown as empty. Example: moving a mercenary from slot 2
        // to an empty slot 4 leaves slot 2 empty and sets the mercenary's LocationIndex to 4.
        UserMercenaryVO tempVO = slotA.MercVO;

        slotA.MercVO = slotB.MercVO;

        slotB.MercVO = tempVO;

        //最终。。。交换 .. 可以偷懒保存一次即可，
        if (slotA.MercVO != null)
        {
            slotA.MercVO.LocationIndex = slotA.itemId;
        }
        else
        {
            slotA.SetEmptySlot();
        }

        if (slotB.MercVO != null)
        {
            slotB.MercVO.LocationIndex = slotB.itemId;
        }
        else
        {
            slotB.SetEmptySlot();
        }
    }

    #endregion

    //调用MercInfo的内容，进行初始化
    private void InitInfoPanel()
    {
        // The info panel gets the same list object, so index changes made through the slots are
        // what its cards show after the next Show.
        _infoPanel.Init(_userMercList, OnInfoItemSelected); //注意这里传递的是回调函数
        _infoPanel.Hide();
       
        //init slot from VOList:
        for (int i = 0; i < _userMercList.Count; i++)
        {
            UserMercenaryVO vo = _userMercList[i];
            // Only mercenaries with a positive LocationIndex are placed, each into the slot whose
            // list index equals its LocationIndex.
            if (vo.LocationIndex > 0)
            { 
                UpdateMercSlot(vo);
            }
        }
    }

    //利用VO更新Slot
    private void UpdateMercSlot(UserMercenaryVO vo)
    {
        int slotIndex = vo.LocationIndex;

        MercSlotItem item = _slotItemList[slotIndex];
        item.MercVO = vo;
    }

    //#回调函数：
    //MInfoItem中对AA应用选择的回调.  [交换Slots信息]
    private void OnInfoItemSelected(MercInfoItem infoItem)
    {
        //交换滑动槽与下面选择的MInfoItem.执行动作..
        //交换 slot.VO 与 InfoItem.VO

        if (_curSelectSlot != null)
        {
            //当前选择的VO.缺InfoItem.VO
            UserMercenaryVO infoVO = infoItem.MercVO;

            if (infoVO !=null)   //MVO不为空，交换！
            {
                Debug.Log("Select Merc: type[" + infoItem.MercVO.Id + "] >>> slot[" + _curSelectSlot.itemId + "]");
                
                // A mercenary already on the field is swapped with the selected slot. Picking the
                // one in slot 1 while slot 3 is selected moves it to slot 3 and moves slot 3's
                // previous occupant to slot 1.
                int selectPos = infoVO.LocationIndex;

                //当前面板佣兵已经上场..
                if (selectPos > 0)
                {
                    //获取SlotItem对象：应该填充空的VO
                    MercSlotItem targetSlot = _slotItemList[selectPos];

                    //新旧Slot交换:
                    ChangeSlots(targetSlot, _curSelectSlot);
                }
                else
                {
                    //当前slot移除上场标志...
                    if (_curSelectSlot.MercVO != null)
                    {
                        // The displaced mercenary gets index 0, marking it off the field, before
                        // the new one takes its slot.
                        _curSelectSlot.MercVO.LocationIndex = 0;
                    }
                    //添加
                    infoVO.LocationIndex = _curSelectSlot.itemId;

                    _curSelectSlot.MercVO = infoVO;
                }

                _curSelectSlot.HideSelected();
                _curSelectSlot = null;

            }
            else
            {
                Debug.Log("Can't Find VO on the MercInfoItem: [" + infoItem.itemId + "]" );
            }

            // The info panel closes after any card pick made while a slot is selected, whether or
            // not the card had data.
            _infoPanel.Hide(); //已经被选择掉了： 只存储至面板

        }
        else
        {
            Debug.Log("Can't Find Slot");
        }
        
    }

    //关闭并保存
    private void OnClosePanel()
    {
        Debug.Log("=========== Show User Merc List =============");

        // Closing logs each mercenary's id and slot index, then calls the save handler if one is
        // set; the panel itself is not hidden here.
        for (int i = 0; i < _userMercList.Count; i++)
        {
            UserMercenaryVO vo = _userMercList[i];
            Debug.Log("[" + i + "] Merc:: ID [" + vo.Id + "]>> Pos [" + vo.LocationIndex + "]");
        }

        Debug.Log("================Over==================");
        //提供接口，保存数据；
        if (OnSaveMercData != null)
        {
            OnSaveMercData();
        }
    }
}
