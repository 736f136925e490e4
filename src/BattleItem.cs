/*
 * Maps a numeric item id to a Type and, for some types, adds an ItemModuleBase component linked
 * back to this item. Setting itemId is the entry point: it stores the id and runs InitModule,
 * which resolves the Type, writes the id into cfgItemVO and attaches the module. Touch and hit
 * callbacks mark the item touched, and touching a Crown, RedHeart or Dount destroys it.
 */
using System;
using UnityEngine;


public class BattleItem : UBehaviour{

    public enum Type {
        None,
        Crown,
        RedHeart,
        Dount,
        IcePick,
        Bomb,
        Block,
    }
    /// <summary>
    /// The 1xx ids map to Crown, RedHeart and Dount, 2xx to Bomb (201, 204, 205) or IcePick (202,
    /// 203), and 3xx to Block.
    /// </summary>
    public const int CROWN_ID = 101;
    public const int REDHAERT_ID = 102;
    public const int DOUNT_ID = 103;

    public const int BOMB_ID = 201;
    public const int ICEPICK_1_ID = 202;
    public const int ICEPICK_2_ID = 203;
    public const int FIREWORK_1_ID = 204;
    public const int FIREWORK_2_ID = 205;
    
    public const int BLOCK_1_1_ID = 301;
    public const int BLOCK_1_2_ID = 302;
    public const int BLOCK_3_1_ID = 303;
    public const int BLOCK_3_2_ID = 304;
    public const int BLOCK_5_1_ID = 305;
    public const int BLOCK_5_2_ID = 306;
    public const int BLOCK_5_3_ID = 307;
    public const int BLOCK_5_4_ID = 308;
    public const int BLOCK_5_5_ID = 309;

    private int _itemId;

    #region Item Variable

    public ItemModuleBase itemModule;
    /// <summary>
    /// Must be assigned before itemId is set, because InitModule writes the id into it;
    /// UFactory.CreateItem assigns it.
    /// </summary>
    public CfgItemVO cfgItemVO;
    public Type type;
    public bool isTouched = false;
    private GameObject _bodyObject;


    #endregion

    #region InterFaces

    /// <summary>
    /// Every assignment reruns InitModule, so each set adds another module component to the
    /// GameObject.
    /// </summary>
    public int itemId{
        get { return _itemId; }
        set
        {
            _itemId = value;
            InitModule(_itemId);
        }
    }
    
    /// <summary>
    /// Finds the child named Body on first access and caches it; while no such child exists it
    /// returns null and searches again on the next access.
    /// </summary>
    public GameObject bodyObject {
        get { 
            if(_bodyObject == null){
                Transform tran =transform.Find("Body") as Transform;
                if(tran != null){
                    _bodyObject = tran.gameObject;
                }
            }
            return _bodyObject;
        }
    }

    #endregion

    #region Function

    /// <summary>
    /// Example: 304 resolves to Block but gets no module, while 305 to 308 get a BlockCloud;
    /// RedHeart, Dount and None add nothing and leave itemModule unchanged.
    /// </summary>
    public void InitModule(int itemId){
        type = GetItemTypeById(itemId);
        cfgItemVO.ItemId = itemId;
        switch (type) {
            case Type.Crown:
                ItemCrown crown = gameObject.AddComponent<ItemCrown>();
                AddModule(crown);
                break;
            case Type.RedHeart:
                break;
            case Type.Dount:
                break;
            case Type.IcePick:
                TrapIcePick pick = gameObject.AddComponent<TrapIcePick>();
                AddModule(pick);
                break;

            case Type.Bomb:
                ItemBomb bomb = gameObject.AddComponent<ItemBomb>();
                AddModule(bomb);
                break;
            case Type.Block:

                if(
                    itemId == BLOCK_5_1_ID ||
                    itemId == BLOCK_5_2_ID ||
                    itemId == BLOCK_5_3_ID ||
                    itemId == BLOCK_5_4_ID
                  )
                {

                    Debug.Log(">>>> Cloud Block >>>>");
                    BlockCloud cloud = gameObject.AddComponent<BlockCloud>();
                    AddModule(cloud);
                }
                break;
        }
    }
   
	
	/// <summary>
	/// Copies the itemId property, which is the stored _itemId and not InitModule's argument, plus
	/// the resolved type, then links module and item both ways.
	/// </summary>
	private void AddModule(ItemModuleBase module){
		module.itemId = itemId;
		module.type = type;
        itemModule = module;
        module.model = this;
	}

    /// <summary>
    /// Unity carries out Destroy at the end of the frame, so the object is still usable until then.
    /// </summary>
    public void OnTouchItem(){
        isTouched = true;
        switch (type) {
            case Type.Crown:
            case Type.RedHeart:
            case Type.Dount:
                Destroy(gameObject);
                break;
        }
    }
    public void OnHitItem() {
        isTouched = true;
    }

    public void PlaySFX(string name) {
        AudioController.Instance.AddSound(name);
    }

    #endregion


    #region Tool

    /// <summary>
    /// Ids 7, 8 and 9 resolve the same as CROWN_ID, REDHAERT_ID and DOUNT_ID; any unlisted id gives
    /// Type.None.
    /// </summary>
    private static Type GetItemTypeById(int itemId){
        switch (itemId) {
            case 7:
            case CROWN_ID:
                return Type.Crown;
            case 8:
            case REDHAERT_ID:
                return Type.RedHeart;
            case 9:
            case DOUNT_ID:
                return Type.Dount;
            case BLOCK_1_1_ID:
            case BLOCK_1_2_ID:
            case BLOCK_3_1_ID:
            case BLOCK_3_2_ID:
            case BLOCK_5_1_ID:
            case BLOCK_5_2_ID:
            case BLOCK_5_3_ID:
            case BLOCK_5_4_ID:
            case BLOCK_5_5_ID:
                return Type.Block;

            case ICEPICK_1_ID:
            case ICEPICK_2_ID:
                return Type.IcePick;

            case BOMB_ID:
            case FIREWORK_1_ID:
            case FIREWORK_2_ID:
                return Type.Bomb;

            default:
                return Type.None;
        }
    }	
    #endregion
}
