/// <summary>
/// Sell-list cell showing how many copies of a weapon are chosen against how many can be sold. Open
/// binds the icon and refreshes, and OnWeaponSelected updates the chosen count from a selection
/// message.
/// </summary>
public class UIUserSellWeapon : UIElement {
    public UnityEngine.GameObject btnObject;
    public UISprite iconSprite;
    public UILabel countLab;

    public UserWeaponVO vo;
    public int chooseCount = 0;
    public int totalCount;

    public GUIController.BtnCallBack onTap;

    private void Awake() {
        Init();
    }

    public override void Init() {
        base.Init();
        this.AddButtonMessage( this.btnObject , "OnTap" );
    }

    public override void Open() {
        base.Open();
        UFactory.BindItemAtlas( iconSprite , vo.Item );
        UpdateData();
    }

    public override void UpdateData() {
        base.UpdateData();
        // One copy is held back: item_count 3 shows "0/2" before any choice.
        totalCount = vo.item_count - 1;
        countLab.text = chooseCount.ToString() + "/" + totalCount.ToString();
    }

    private void OnTap() {
        if ( onTap != null ) {
            onTap.Invoke( this.gameObject );
        }
    }

    public void OnWeaponSelected( object obj ) {
        APIVO.SellItemChild vo = (APIVO.SellItemChild)obj;
        // Messages for other items are ignored; the argument must be an APIVO.SellItemChild or the
        // cast throws.
        if ( vo.item_id == this.vo.item_id ) {
            chooseCount = vo.sell_count;
            UpdateData();
        }
    }
}
