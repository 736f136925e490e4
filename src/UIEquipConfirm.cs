/*
 * Confirmation panel for equipping one item. Init places a UIUserEquipment view inside the body,
 * Open fills that view from vo, and the OK tap sends the full set of equipped ids with the item's
 * slot replaced. On success the local equipped ids are updated and a weapon_selected event is sent
 * before the panel moves out. Closed destroys the panel's GameObject, so each instance is used
 * once.
 */
using UnityEngine;

public class UIEquipConfirm : UIContainer 
{
    public UserWeaponVO vo;

    public GameObject okObject;

    private GameObject infoObject;

	// Use this for initialization
	private void Awake () 
    {
        Init();
	}

    public override void Init()
    {
        base.Init();
        infoObject = CreateGameObject("UI/UIUserEquipment");
        infoObject.transform.parent = bodyObject.transform;
        infoObject.transform.localPosition = new Vector3(0, 70, 0);
        infoObject.transform.localScale = Vector3.one;
        AddButtonMessage(okObject, "OnEquipTap");
    }

    public override void Open()
    {
        base.Open();
        UIUserEquipment ue = infoObject.GetComponent<UIUserEquipment>();
        ue.vo = vo;
        ue.hideMore = true;
        ue.Init();
        MoveIn();
    }

    public override void Closed()
    {
        base.Closed();
        Destroy(gameObject);
    }

    private void OnEquipTap()
    {
        GUIController.Instance.OnLoadingOpen();
        // Starting from the current ids means the request always carries all three slots; an iType
        // other than 1, 2 or 3 sends them unchanged.
        int wId = Global.UserData.user_equiped.weapon_id;
        int aId = Global.UserData.user_equiped.acce_id;
        int pId = Global.UserData.user_equiped.princess_id;
        switch (vo.Item.iType)
        {
            case 1:
                wId = vo.item_id;
                break;
            case 2:
                aId = vo.item_id;
                break;
            case 3:
                pId = vo.item_id;
                break;
        }
        GameAPI.ChangeWeapon(OnEquip_CallBack, wId, aId, pId);
    }

    private void OnEquip_CallBack(APIInfo info)
    {
        if (info.code == 0)
        {
            if (vo.Item.iType == 1)
            {
                // The weapon and hero ids change locally only when ChargeHeroByWeapon returns
                // true; hero_id is AtlasId % 100 + 1000, e.g. AtlasId 1203 gives 1003.
                if (Global.UserData.ChargeHeroByWeapon(vo.item_id))
                {
                    Global.UserData.user_equiped.weapon_id = vo.item_id;
                    Global.UserData.hero_id = GameConfig.GetItemById(vo.item_id).AtlasId % 100 + 1000;
                }
            }
            else if (vo.Item.iType == 2)
            {
                Global.UserData.user_equiped.acce_id = vo.item_id;
            }
            else if (vo.Item.iType == 3)
            {
                Global.UserData.user_equiped.princess_id = vo.item_id;
            }
            SendEvent("weapon_selected", vo);
            MoveOut();
        }
        else
        {
            Alert(AlertType.ServerError, info);
        }
        GUIController.Instance.OnLoadingClose();
    }
}
