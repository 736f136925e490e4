/// <summary>
/// Warning panel listing the boss's weapons before a fight, plus the item cell it uses. The panel
/// builds one or two UIWarningWeaponChild cells from the stage's RnBossWeapons. Its fight button
/// hides it, and when Closed runs while hidden it opens a UIWarningConfirm dialog whose answer is
/// passed on through fightCallBack as true or false before the panel is closed for good.
/// </summary>
public class UIWarningWeaponChild : UIElement {
    public UISprite iconSprite;
    public UILabel nameLab;

    public ItemVO vo;

    private void Awake() {
        Init();
    }

    public override void Init() {
        base.Init();
    }

    public override void Open() {
        base.Open();
        this.UpdateData();
    }

    public override void UpdateData() {
        base.UpdateData();
        // vo must be set first; the cell reads its icon and name from it.
        UFactory.BindItemAtlas( this.iconSprite , this.vo );
        this.nameLab.text = this.vo.Name;
    }
}

public class UIWarningWeaponView : UIContainer {
    public GUIController.BtnCallBack fightCallBack;

    public UnityEngine.GameObject contentObject;
    public UnityEngine.GameObject fightObject;

    private bool isHide = false;

    private UnityEngine.GameObject confirmObject;

    private void Awake() {
        this.Init();
    }

    public override void Init() {
        base.Init();
        AddButtonMessage( this.fightObject , "OnFightTap" );
    }

    public override void Open() {
        base.Open();

        int [] weapons = Global.CurrentStageInfo.Rank.RnBossWeapons;
        // One weapon is centered; two sit at x -140 and 140; any other count adds no cells.
        if ( weapons.Length == 1 ) {
            UnityEngine.GameObject obj = CreateGameObject( "UI/UIWarningWeaponChild" );
            obj.transform.parent = this.contentObject.transform;
            obj.transform.localPosition = new UnityEngine.Vector3( 0 , -30f , -5f );
            obj.transform.localScale = UnityEngine.Vector3.one;
            UIWarningWeaponChild view = obj.GetComponent<UIWarningWeaponChild>();
            view.vo = GameConfig.GetItemById( weapons[ 0 ] );
            view.UpdateData();
        }
        else if ( weapons.Length == 2 ) {
            UnityEngine.GameObject obj = CreateGameObject( "UI/UIWarningWeaponChild" );
            obj.transform.parent = this.contentObject.transform;
            obj.transform.localPosition = new UnityEngine.Vector3( -140f , -30f , -5f );
            obj.transform.localScale = UnityEngine.Vector3.one;
            UIWarningWeaponChild view = obj.GetComponent<UIWarningWeaponChild>();
            view.vo = GameConfig.GetItemById( weapons[ 0 ] );
            view.UpdateData();

            obj = CreateGameObject( "UI/UIWarningWeaponChild" );
            obj.transform.parent = this.contentObject.transform;
            obj.transform.localPosition = new UnityEngine.Vector3( 140f , -30f , 0f );
            obj.transform.localScale = UnityEngine.Vector3.one;
            view = obj.GetComponent<UIWarningWeaponChild>();
            view.vo = GameConfig.GetItemById( weapons[ 1 ] );
            view.UpdateData();
        }

        MoveIn();
    }

    public override void Closed() {
        base.Closed();
        if ( !isHide ) {
            UnityEngine.GameObject.Destroy( this.gameObject );
        }
        else {
            // A confirm dialog is created only while none exists.
            if ( confirmObject == null ) {
                confirmObject = UIGameRoot.Add( "UI/UIWarningConfirm" );
                UIWarningConfirmView view = this.confirmObject.GetComponent<UIWarningConfirmView>();
                view.fightCallBack = OnConfirmFightCallBack;
                view.quitCallBack = OnConfirmQuitCallBack;
                view.Open();
            }
        }
    }

    private void OnFightTap() {
        // Set before MoveOut so that Closed, while it stays true, keeps this panel and opens the
        // dialog instead of destroying it.
        this.isHide = true;
        MoveOut();
    }

    private void OnQuitTap() {
        this.isHide = false;
        if ( fightCallBack != null ) {
            // Reports false through the same callback the confirm fight answer uses with true.
            fightCallBack( false );
        }
        OnCloseTap();
    }


    private void OnConfirmFightCallBack( object obj ) {
        // isHide is cleared first so the Closed call below takes the destroy branch.
        isHide = false;
        if ( fightCallBack != null ) {
            fightCallBack( true );
        }
        Closed();
    }

    private void OnConfirmQuitCallBack( object ojb ) {
        // Same as the fight answer but reports false.
        isHide = false;
        if ( fightCallBack != null ) {
            fightCallBack( false );
        }
        Closed();
    }
}
