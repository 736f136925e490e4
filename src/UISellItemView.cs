/*
 * Screen for selling owned items. InitWeapon rebuilds a horizontally paged grid with one page per
 * group from GetUserSellWeapons, laying each group's items out in rows of five, and starts the
 * UIScrollList. With no items it builds one empty page plus a tip that leads to the gacha screen.
 * Tapping an item opens a count popup whose result is merged into sellList, and OnChooseLow fills
 * sellList for low-rarity items on the centred page. OnSell asks for confirmation, then sends
 * sellList to the server and rebuilds the screen on success. The finger-drag handlers lock each
 * drag to one axis.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

using static APIVO;

public class UISellItemView : UIContainer
{
    public GameObject weaponContentObject;
    public GameObject sellObject;
    public GameObject chooseObject;
    public UILabel addNumberLab;

    GameObject weaponGridObject;
    UIDraggablePanel weaponContentPanel;

    UIScrollList scrolllist;

    private GameObject[] weaponDragList;

    /// <summary>
    /// Axis chosen for the current drag; stays None until OnDragMove decides it.
    /// </summary>
    public enum FingerDirection
    {
        None = 0,
        Horizontal = 1,
        Vertical = 2,
    }

    void Awake()
    {
        Init();
    }

    public override void Init()
    {
        AddTitle(L("TitleSellItem"));
        AddBackground();
        base.Init();
        weaponGridObject = weaponContentObject.transform.FindChild("Grid").gameObject;
        weaponContentPanel = weaponContentObject.GetComponent<UIDraggablePanel>();
        // Hidden until InitWeapon has built the pages.
        weaponContentObject.SetActive(false);

        AddButtonMessage(sellObject, "OnSell");
        AddButtonMessage(chooseObject, "OnChooseLow");
    }

    public override void Open()
    {
        base.Open();
        UpdateData();
        MoveIn();

        GAIState.Send("sell", "open");
    }

    public override void Closed()
    {
        base.Closed();

        GUIController.Instance.OnSellItemClose();
    }

    public override void UpdateData()
    {
        base.UpdateData();
        InitWeapon();
        // The "+total" label is cleared on every rebuild; OnSell_Complete sets sellList to null
        // before calling here.
        addNumberLab.text = string.Empty;
    }

    void OnUserEquipmentMoveIn(UITweener tweener)
    {
        OnTweenerEnd(tweener);
    }

    void InitWeapon()
    {
        // Old pages are destroyed only at the end of the frame, which is why UIScrollList.Run
        // defers reading the grid.
        for (int i = weaponGridObject.transform.childCount - 1; i >= 0; i--)
        {
            Destroy(weaponGridObject.transform.GetChild(i).gameObject);
        }

        var arrays = Global.UserData.GetUserSellWeapons();

        weaponDragList = new GameObject[arrays.Count];

        // One slot is kept even with no groups, so the empty page built below has a place in the
        // array.
        if (weaponDragList.Length == 0)
        {
            weaponDragList = new GameObject[1];
        }

        if (arrays.Count > 0)
        {
            for (int i = 0; i < arrays.Count; i++)
            {
                List<UserWeaponVO> array = arrays[i];
                GameObject weaponDragObject = CreateGameObject("UI/UISellItemDrag");
                weaponDragObject.transform.parent = weaponGridObject.transform;
                // Each page sits 800 units to the right of the previous one.
                weaponDragObject.transform.localPosition = new Vector3(i * 800, 0, 0);
                weaponDragObject.transform.localScale = Vector3.one;
                for (int j = 0; j < array.Count; j++)
                {
                    UserWeaponVO vo = array[j];
                    GameObject userWeaponObject = CreateGameObject("UI/UIUserSellWeapon");
                    userWeaponObject.transform.parent = weaponDragObject.transform;
                    // Five icons per row: x = -280 + column × 135 and y = 150 − row × 130. For
                    // example, j = 7 is column 2, row 1, giving (-10, 20).
                    userWeaponObject.transform.localPosition = new Vector3(-280 + j % 5 * 135, 150 + j / 5 * -130, -0.1f);
                    userWeaponObject.transform.localScale = Vector3.one;

                    UIUserSellWeapon view = userWeaponObject.GetComponent<UIUserSellWeapon>();
                    view.vo = vo;
                    view.onTap += OnWeaponTap;
                    view.Open();
                }
                weaponDragList[i] = weaponDragObject;
            }
        }
        else //ユーザーが所持しているItemが0件のとき
        {
            //上のforで追加されるはずのGameObjectを作る
            GameObject weaponDragObject = CreateGameObject("UI/UISellItemDrag");
            weaponDragObject.transform.parent = weaponGridObject.transform;
            weaponDragObject.transform.localPosition = new Vector3(0, 0, 0);
            weaponDragObject.transform.localScale = Vector3.one;
            weaponDragList[0] = weaponDragObject;

            //ガチャ選択ナビを表示
            GameObject gachaNavi = CreateGameObject("UI/UINoItemTips");
            gachaNavi.transform.parent = weaponContentObject.transform;
            gachaNavi.transform.localPosition = Vector3.zero;
            gachaNavi.transform.localScale = Vector3.one;
            UINoItemTip tips = gachaNavi.GetComponent<UINoItemTip>();
            tips.callback = OnNoItemTipsTap;
        }
        weaponContentObject.SetActive(true);

        // Only the total is reset here; sellList keeps any earlier selection.
        totalSellPrice = 0;

        scrolllist = weaponContentObject.GetComponent<UIScrollList>();
        scrolllist.Run();
    }

    void OnNoItemTipsTap(object obj)
    {
        Destroy(GUIController.Instance.sellItemObject);
        GUIController.Instance.OnGachaOpen();
    }

    void OnWeaponTap(object obj)
    {
        // The tap payload is cast to the tapped icon's GameObject. It is kept in targetObject
        // until OnSellItemChoose updates that icon.
        targetObject = (GameObject)obj;
        // While popSellItem still references a popup, further taps are ignored.
        if (popSellItem == null)
        {
            popSellItem = UIGameRoot.Add("UI/UISellItemPop");
            UISellItemPop pop = popSellItem.GetComponent<UISellItemPop>();

            UserWeaponVO userWeapon = targetObject.GetComponent<UIUserSellWeapon>().vo;

            totalSellPrice = 0;
            // Sums every other selected item so the popup can add this item's own count on top.
            // For example, 2 copies of another item at 50 give a base of 100.
            if (sellList != null)
            {
                foreach (SellItemChild sellitem in sellList)
                {
                    if (sellitem.item_id != userWeapon.item_id)
                    {
                        totalSellPrice += Global.UserData.GetUserWeaponById(sellitem.item_id).Item.SoldPrice * sellitem.sell_count;
                    }
                }
            }
            
            pop.vo = userWeapon;
            pop.onSell += OnSellItemChoose;
            pop.totalPrice = totalSellPrice;
            pop.chooseCount = targetObject.GetComponent<UIUserSellWeapon>().chooseCount;
            pop.Open();
        }
    }

    private GameObject targetObject;
    private GameObject popSellItem;

    private GameObject popConfirm;

    private List<SellItemChild> sellList;

    private int totalSellPrice;

    //個数を変えるポップを閉じた時のコールバック
    void OnSellItemChoose(UserWeaponVO vo, int count)
    {
        // sellList is created lazily and set back to null after a successful sale.
        if (sellList == null)
        {
            sellList = new List<SellItemChild>();
        }
        
        SellItemChild sell = new SellItemChild();
        // Entries are keyed by item_id. An existing entry is updated in place, while a new one is
        // added only for a nonzero count.
        var finds = sellList.Where(i => i.item_id == vo.item_id);
        if (finds.Count() > 0)
        {
            sell = finds.First();
            sell.sell_count = count;
        }
        else
        {
            sell.item_id = vo.item_id;
            sell.sell_count = count;
            if (sell.sell_count > 0)
            {
                sellList.Add(sell);
            }
        }

        // A count of zero removes the entry; for a new entry that was never added, Remove simply
        // returns false.
        if (sell.sell_count == 0)
        {
            sellList.Remove(sell);
        }

        if (targetObject != null)
        {
            UIUserSellWeapon view = targetObject.GetComponent<UIUserSellWeapon>();
            view.OnWeaponSelected(sell);
            // Cleared after use; OnWeaponTap sets it again on the next tap.
            targetObject = null;
        }
        

        // Recomputed from the whole list instead of adjusted. For example, entries (price 30 × 2)
        // and (price 50 × 1) show "+110".
        totalSellPrice = 0;
        foreach (var s in sellList)
        {
            Debug.Log(s.item_id+" "+s.sell_count);
            UserWeaponVO uwvo = Global.UserData.GetUserWeaponById(s.item_id);
            totalSellPrice += uwvo.Item.SoldPrice * s.sell_count;
        }
        addNumberLab.text = "+" + totalSellPrice.ToString();
    }

    void OnChooseLow()
    {
        // Acts on the page the grid's UICenterOnScrollList currently targets; with none, nothing
        // happens.
        GameObject dragObject = weaponGridObject.GetComponent<UICenterOnScrollList>().targetObject;
        if (dragObject != null)
        {
            if (sellList == null)
            {
                sellList = new List<SellItemChild>();
            }

            for (int i = 0; i < dragObject.transform.childCount; i++)
            {
                Transform trans = dragObject.transform.GetChild(i);
                // Only children whose name contains "UIUserSellWeapon" are considered, which skips
                // other objects on the page.
                if (trans.name.Contains("UIUserSellWeapon"))
                {
                    UIUserSellWeapon view = trans.GetComponent<UIUserSellWeapon>();
                    // Rarity 2 and below counts as low. Each such item is set to all but one of
                    // its copies, replacing any count chosen earlier.
                    if (view.vo.Item.Rarity <= 2)
                    {

                        SellItemChild sell = new SellItemChild();
                        var finds = sellList.Where(sellItem => sellItem.item_id == view.vo.item_id);
                        if (finds.Count() > 0)
                        {
                            sell = finds.First();
                            sell.sell_count = view.vo.item_count - 1;
                        }
                        else
                        {
                            sell.item_id = view.vo.item_id;
                            // With item_count 1 this adds an entry with count 0, which adds
                            // nothing to the total.
                            sell.sell_count = view.vo.item_count - 1;
                            sellList.Add(sell);
                        }


                        view.OnWeaponSelected(sell);
                    }
                }
            }
            totalSellPrice = 0;
            foreach (var s in sellList)
            {
                UserWeaponVO uwvo = Global.UserData.GetUserWeaponById(s.item_id);
                totalSellPrice += uwvo.Item.SoldPrice * s.sell_count;
            }
            addNumberLab.text = "+" + totalSellPrice.ToString();
        }
    }

    void OnSell()
    {
        // Confirmation opens only when something is selected and no confirmation popup is
        // referenced.
        if (sellList != null && sellList.Count() > 0)
        {
            if (popConfirm == null)
            {
                popConfirm = UIGameRoot.Add("UI/UISellConfirmPop");
                UISellConfirmPop pop = popConfirm.GetComponent<UISellConfirmPop>();
                pop.onOK += OnSellCallBack;
                pop.totalPrice = totalSellPrice;
                pop.Open();
            }
        }
    }

    void OnSellCallBack(object obj)
    {
        // The whole list is sent in one request; the loading overlay stays until OnSell_Complete.
        if (sellList.Count() > 0)
        {
            GUIController.Instance.OnLoadingOpen();
            GameAPI.SellItem(sellList, OnSell_Complete);
        }
    }

    void OnSell_Complete(APIInfo info)
    {
        GUIController.Instance.OnLoadingClose();
        if (info.code == 0)
        {
            // On success the selection is dropped and the pages are rebuilt from current user
            // data. Other listeners are then notified with "update_user_data".
            sellList = null;
            UpdateData();
            SendEvent("update_user_data");

            GAIState.Send("sell", "success");
        }
        else
        {
            Alert(AlertType.ServerError, info);
        }
    }


    #region OnEnable, OnDisable

    void OnEnable()
    {
        // Subscribed while enabled and removed in OnDisable, so a disabled view receives no drag
        // events.
        FingerGestures.OnFingerDragBegin += OnDragBegin;
        FingerGestures.OnFingerDragEnd += OnDragEnd;
        FingerGestures.OnFingerDragMove += OnDragMove;
    }

    void OnDisable()
    {
        FingerGestures.OnFingerDragBegin -= OnDragBegin;
        FingerGestures.OnFingerDragEnd -= OnDragEnd;
        FingerGestures.OnFingerDragMove -= OnDragMove;
    }

    Vector2 fingerBeginPos;
    float fingerBeinTime;

    FingerDirection fingerDirection = FingerDirection.None;

    // these callbacks are fired when the given finger begins/stops making contact with the touchscreen
    void OnDragBegin( int fingerIndex, Vector2 fingerPos, Vector2 startPos )
    {
        if (fingerIndex == 0)
        {
            // Grid layout and centring are switched off for the drag so they do not pull pages
            // back. They are turned on again at drag end only if the drag turned out horizontal.
            weaponGridObject.GetComponent<UIGrid>().enabled = false;
            weaponGridObject.GetComponent<UICenterOnChild>().enabled = false;

            fingerBeginPos = fingerPos;
            fingerBeinTime = Time.time;

            fingerDirection = FingerDirection.None;

            // Zero scale blocks panel movement on both axes until OnDragMove picks a direction.
            weaponContentPanel.scale = Vector3.zero;
        }
    }
    void OnDragEnd( int fingerIndex, Vector2 fingerPos )
    {
        if (fingerIndex == 0)
        {
            fingerBeginPos = Vector2.zero;
            fingerBeinTime = 0;

            if (fingerDirection == FingerDirection.Horizontal)
            {
                weaponGridObject.GetComponent<UIGrid>().enabled = true;
                weaponGridObject.GetComponent<UICenterOnChild>().enabled = true;
            }

            fingerDirection = FingerDirection.None;
        }
    }
    // This event is sent when the given finger moves between 2 positions
    void OnDragMove( int fingerIndex, Vector2 fingerPos, Vector2 delta )
    {
        if (fingerIndex == 0)
        {
            if (fingerDirection == FingerDirection.None)
            {
                //press
                if (fingerBeginPos != Vector2.zero && Time.time > fingerBeinTime + 0.02f)
                {
                    // The larger displacement wins. For example, 40 right and 10 down gives
                    // Horizontal, and the panel then moves only along x at 1.5×.
                    if (Mathf.Abs(fingerPos.x - fingerBeginPos.x) > Mathf.Abs(fingerPos.y - fingerBeginPos.y))
                    {
                        weaponContentPanel.scale = new Vector3(1.5f, 0, 0);

                        fingerDirection = FingerDirection.Horizontal;
                    }
                    else
                    {
                        weaponContentPanel.scale = new Vector3(0, 1, 0);

                        fingerDirection = FingerDirection.Vertical;
                    }
                }
            }
        }
    }

    #endregion
}
