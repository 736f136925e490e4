/// <summary>
/// Inventory cell for a weapon: Open sets the evolve/max badge and refreshes, UpdateData marks
/// equip state, icon and level, and OnTap highlights the cell after reporting it. Equip compares
/// the item with the user's equipped weapon, accessory and princess ids, reports a match through
/// markDel and enlarges the cell.
/// </summary>
public class UIUserWeapon : UIElement {
    public UnityEngine.GameObject btnObject;
    public UISprite iconSprite;
    public UISprite backgroundSprite;
    public UISprite checkSprite;
    public UISprite maxSprite;
    public UILabel levelLab;

    public UserWeaponVO vo;

    public GUIController.BtnCallBack onTap;

    public delegate void MarkUserEquipDel( int type , UIUserWeapon view );
    public MarkUserEquipDel markDel;

    private void Awake() {
        Init();
    }

    public override void Init() {
        base.Init();
        this.AddButtonMessage( this.btnObject , "OnTap" );
    }

    public override void Open() {
        base.Open();

        if ( maxSprite != null ) {
            // With max_flg 1, a level below 5 shows "Evolve" and level 5 or more shows "Max".
            if ( vo.max_flg == 1 ) {
                if ( vo.item_level < 5 ) {
                    maxSprite.spriteName = "Evolve";
                }
                else {
                    maxSprite.spriteName = "Max";
                }
                maxSprite.gameObject.SetActive( true );
            }
            else {
                maxSprite.gameObject.SetActive( false );
            }
        }

        this.backgroundSprite.gameObject.SetActive( false );
        UpdateData();
    }

    public override void UpdateData() {
        base.UpdateData();
        Equip();
        UFactory.BindItemAtlas( iconSprite , vo.Item );
        // Level 3 reads "+3"; level 0 leaves the label blank.
        if ( vo.item_level > 0 ) {
            levelLab.text = "+" + vo.item_level.ToString();
        } else {
            this.levelLab.text = string.Empty;
        }
    }

    public void OnTap() {
        if ( onTap != null ) {
            // The highlight is shown only when a handler exists, and only after it has run.
            onTap.Invoke( this );
            this.backgroundSprite.gameObject.SetActive( true );
        }
    }

    public void UnCheck() {
        this.backgroundSprite.gameObject.SetActive( false );
    }

    public void Equip() {
        // Checked in the order weapon, accessory, princess; only the first match is reported, and
        // markDel must be set whenever one matches.
        if ( Global.UserData.user_equiped.weapon_id == vo.item_id ) {
            this.markDel( WeaponType.Weapon , this );
            this.checkSprite.gameObject.SetActive( true );
            // Equipped cells are drawn at 1.1 times normal size.
            this.transform.localScale = UnityEngine.Vector3.one * 1.1f;
        }
        else if ( Global.UserData.user_equiped.acce_id == vo.item_id ) {
            this.markDel( WeaponType.Acces , this );
            this.checkSprite.gameObject.SetActive( true );
            this.transform.localScale = UnityEngine.Vector3.one * 1.1f;
        }
        else if ( Global.UserData.user_equiped.princess_id == vo.item_id ) {
            this.markDel( WeaponType.Princess , this );
            this.checkSprite.gameObject.SetActive( true );
            this.transform.localScale = UnityEngine.Vector3.one * 1.1f;
        }
        else {
            this.checkSprite.gameObject.SetActive( false );
            this.transform.localScale = UnityEngine.Vector3.one;
        }
        // Every refresh clears the tap highlight, so UpdateData after OnTap removes it.
        UnCheck();
    }

    public void UnEquip() {
        // Resets the equip mark and scale only; markDel is not called.
        this.checkSprite.gameObject.SetActive( false );
        this.transform.localScale = UnityEngine.Vector3.one;

    }
}
