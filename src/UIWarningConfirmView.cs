/// <summary>
/// Confirmation dialog shown before a boss fight: Open writes the boss level into its label and
/// animates in. Each button reports through its callback with a null argument before closing, and
/// Closed destroys the dialog.
/// </summary>
public class UIWarningConfirmView : UIContainer {
    public GUIController.BtnCallBack fightCallBack;
    public GUIController.BtnCallBack quitCallBack;

    public UnityEngine.GameObject fightObject;
    public UnityEngine.GameObject quitObject;

    public UILabel bossLevelLab;

    private void Awake() {
        Init();
    }

    public override void Init() {
        base.Init();
        AddButtonMessage( this.fightObject , "OnFightTap" );
        AddButtonMessage( this.quitObject , "OnQuitTap" );
    }

    public override void Open() {
        base.Open();
        // Replaces the "%number%" placeholder in the label's current text, so the text must still
        // contain it when Open runs.
        this.bossLevelLab.text = bossLevelLab.text.Replace( "%number%" , BattleController.Instance.battleInfoVO.rnBossLevel.ToString() );
        MoveIn();
    }

    public override void Closed() {
        base.Closed();
        UnityEngine.GameObject.Destroy( this.gameObject );
    }

    private void OnFightTap() {
        if ( fightCallBack != null ) {
            fightCallBack( null );
        }
        OnCloseTap();
    }

    private void OnQuitTap() {
        if ( quitCallBack != null ) {
            quitCallBack( null );
        }
        OnCloseTap();
    }
}
