/// <summary>
/// Stats panel showing total attack and HP with a breakdown row per source. Open builds the rows
/// and then animates the panel in; Closed destroys the panel's GameObject.
/// </summary>
public class UIValueInfoView : UIContainer {
    public UILabel titleLab;

    public UILabel totalAPLab;
    public UILabel totalHPLab;

    public UnityEngine.GameObject contentObject;

    private void Awake() {
        Init();
    }

    public override void Init() {
        base.Init();
    }

    public override void Open() {
        base.Open();
        UpdateData();
        MoveIn();
    }

    public override void UpdateData() {
        base.UpdateData();

        UnityEngine.GameObject obj = null;
        UIValueInfoChild view = null;

        titleLab.text = L( "labHeroEquipment" );
        // Totals come from Global.UserData.user_value, the same object the rows below read.
        totalAPLab.text = Global.UserData.user_value.ap_total.ToString();
        totalHPLab.text = Global.UserData.user_value.hp_total.ToString();

        // Each call creates a fresh set of rows under contentObject.
        obj = CreateGameObject( "UI/UIValueInfoChild" );
        obj.transform.parent = this.contentObject.transform;
        // The level-bonus row sits at y 110 and the equipment-bonus row at y 10.
        obj.transform.localPosition = new UnityEngine.Vector3( 0, 110, 0 );
        obj.transform.localScale = UnityEngine.Vector3.one;
        view = obj.GetComponent<UIValueInfoChild>();
        view.title = L( "labLevelupBonus" );
        view.ap = Global.UserData.user_value.ap_level;
        view.hp = Global.UserData.user_value.hp_level;
        view.info = string.Empty;
        // The labels change only when UpdateData runs after the fields are set.
        view.UpdateData();

        obj = CreateGameObject( "UI/UIValueInfoChild" );
        obj.transform.parent = this.contentObject.transform;
        obj.transform.localPosition = new UnityEngine.Vector3( 0 , 10 , 0 );
        obj.transform.localScale = UnityEngine.Vector3.one;
        view = obj.GetComponent<UIValueInfoChild>();
        view.title = L( "labEquipmentBonus" );
        view.ap = Global.UserData.user_value.ap_equiped;
        view.hp = Global.UserData.user_value.hp_equiped;
        view.info = string.Empty;
        view.UpdateData();

        // One row per equipment entry, each labeled with the localized max-bonus text.
        for ( int i = 0 ; i < Global.UserData.user_value.equipment_value.Count ; i++ ) {
            UserEquipmentValueVO vo = Global.UserData.user_value.equipment_value[ i ];
            obj = CreateGameObject( "UI/UIValueInfoChild" );
            obj.transform.parent = this.contentObject.transform;
            // Rows step down 100 units: i 0 gives y -100 and i 1 gives -200, continuing below the
            // two fixed rows.
            obj.transform.localPosition = new UnityEngine.Vector3( 0 , 100 - ( i + 2 ) * 100 , 0 );
            obj.transform.localScale = UnityEngine.Vector3.one;
            view = obj.GetComponent<UIValueInfoChild>();
            view.title = vo.name;
            view.ap = vo.ap;
            view.hp = vo.hp;
            view.info = L( "labMaxBonus" );
            view.UpdateData();
        }
    }

    public override void Closed() {
        base.Closed();
        UnityEngine.GameObject.Destroy( this.gameObject );
    }
}
