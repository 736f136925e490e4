/// <summary>
/// Material cell for choosing weapon copies: UpdateData binds the icon, shows selected against
/// total with one copy held back, flags a match with compareVO and shows a check once any are
/// selected. OnSelected stores a new count and refreshes.
/// </summary>
public class UIUserStuffWeapon : UIElement {
    public UnityEngine.GameObject btnObject;
    public UnityEngine.GameObject checkObject;
    public UnityEngine.GameObject doubleObject;
    public UISprite iconSprite;
    public UILabel countLab;

    public UserWeaponVO vo;
    public UserWeaponVO compareVO;

    public GUIController.BtnCallBack onTap;
    public int selectedCount = 0;
    public int totalCount;

    private void Awake() {
        Init();
    }

    public override void Init() {
        base.Init();
        this.AddButtonMessage( this.btnObject , "OnTap" );
    }

    public override void UpdateData() {
        base.UpdateData();
        UFactory.BindItemAtlas( iconSprite , vo.Item );

        // E.g. item_count 4 with selectedCount 2 reads "2/3".
        totalCount = vo.item_count - 1;
        countLab.text = selectedCount.ToString() + "/" + totalCount.ToString();

        // compareVO must be set before UpdateData; equal item ids show doubleObject.
        if ( compareVO.item_id == vo.item_id ) {
            this.doubleObject.SetActive( true );
        } else {
            this.doubleObject.SetActive( false );
        }

        if ( selectedCount > 0 ) {
            this.checkObject.SetActive( true );
        }
        else {
            this.checkObject.SetActive( false );
        }
    }

    public void OnTap() {
        if ( onTap != null ) {
            onTap.Invoke( this.gameObject );
        }
    }

    public void OnSelected( int count ) {
        selectedCount = count;
        UpdateData();
    }
}
