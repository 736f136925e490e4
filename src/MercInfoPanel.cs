/*
 * Builds a horizontal row of mercenary cards from a data list and reports card clicks to a handler
 * the caller supplies. Init stores the handler and the list, instantiates one MercInfoItem per
 * entry from the MercInfoItem resource and fixes the shown position. Show later refreshes every
 * card from its data object, so changes made elsewhere to those shared objects appear on the next
 * Show.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// 佣兵信息入口：填充信息panel
/// </summary>
public class MercInfoPanel : GUIBasePanel
{
    #region 自定义代理

    /// <summary>
    /// Item select event handler.
    /// 传递VO
    /// </summary>
    public delegate void ItemSelectEventHandler(MercInfoItem target);

    #endregion
    //每一个ITEM,自定义实现了拖拽，Click回掉等接口
    //原来是属于一个表：调整createItem的大小
    private const string ItemTemplateName = "MercInfoItem";

    private ItemSelectEventHandler onItemSelected;

    //本面板，私有变量
    private List<UserMercenaryVO> _userMercList;

    private List<MercInfoItem> _itemList;

    private Vector3 _showPos;


	// Use this for initialization
	void Start ()
    {

    }
	
	// Update is called once per frame
	void Update () 
    {
	
	}

    #region  外部接口：
    //外部初始化：加载数据
    public void Init(List<UserMercenaryVO> mercList, ItemSelectEventHandler callabck)
    {
        onItemSelected = callabck;

        _userMercList = mercList;
        // An empty list creates no items and leaves _itemList unset, which RefreshItemList treats
        // as nothing to refresh.
        if (_userMercList.Count > 0)
        {
            Debug.Log("User has Merc:" + _userMercList.Count);
            //初始化前将MercVO传递到ItemList里..
            MakeInfoItems();
        }
        else
        {
            Debug.Log("User has no Merc!!");
        }
        
        _showPos = new Vector3(0, -100, 0);
    }

    public override void Show()
    {
        base.Show();
        RefreshItemList();
        gameObject.transform.localPosition = _showPos;
    }
    #endregion

    //----------------------
    #region 按钮交互设置==>ItemTemplate
    private void MakeInfoItems()
    {
        _itemList = new List<MercInfoItem>();

        int itemWidth = 160;
        int itemHeight = 270;

        //已经挂载静态脚本： _userMercList.Count
        Object obj = Resources.Load(ItemTemplateName);

        // Each card is placed at i times the 160-unit width, so the third card (i = 2) sits at x =
        // 320.
        for (int i = 0; i < _userMercList.Count; i++)
        {

            UserMercenaryVO vo = _userMercList[i];

            //!!挂载脚本
            GameObject clone = Instantiate(obj) as GameObject;
            
            // If the prefab lacks the component, one is added so every clone can be bound.
            MercInfoItem item = (MercInfoItem)clone.GetComponent<MercInfoItem>();
            if (item == null)
            {
                item = (MercInfoItem)clone.AddComponent<MercInfoItem>();
            }

            item.itemId = i;
            // Clicks arrive, by method name, at this panel's private OnItemClick, carrying the
            // card's object.
            item.SetButtonListener(gameObject, "OnItemClick");

            //初始化  ItemNode做临时存储：
            item.InitItem(new Vector2(itemWidth, itemHeight), gameObject.transform.FindChild("ItemNode"));

            //更改位置：按itemWidth向右偏移
            item.gameObject.transform.localPosition = new Vector3(i * itemWidth, 0, 0);

            //填充VO
            item.MercVO = vo;

            //入库.Prepare后刷新状态...
            _itemList.Add(item);
        }

    }

    private void OnItemClick(GameObject target)
    {
        MercInfoItem item = target.GetComponent<MercInfoItem>();
        
        // Clicks on objects without a MercInfoItem, or before a handler is set, are ignored.
        if (item != null && onItemSelected != null)
        {
            onItemSelected(item);
        }
    }

    #endregion 

    #region 信息刷新
    //统一刷新状态
    private void RefreshItemList()
    {
        if (_itemList == null)
        {
            return;
        }

        for (int i = 0; i < _itemList.Count; i++)
        {
            MercInfoItem item = _itemList[i];
            {
                item.UpdateInfo();
            }
        }
    }

    #endregion
}
