/// <summary>
/// Ranking row for one friend: UpdateData copies title, name, weekly score, level, hero sprite and
/// rank from vo into the labels, and marks the row that belongs to the current user. A tap on the
/// row's own GameObject goes to OnTap, which passes the friend's user info to onTap.
/// </summary>
public class UIUserRanking : UIElement {
    public delegate void OnTapDelegate( UserInfoVO fVO );
    public OnTapDelegate onTap;

    public UILabel nickNameLab;
    public UILabel nameLab;
    public UILabel scoreLab;
    public UILabel levelLab;
    public UISprite roleSprite;
    public UILabel numberLab;

    public UnityEngine.GameObject myIconObject;
    public FriendVO vo;

    private void Awake() {
        Init();
    }

    public override void Init() {
        base.Init();
        this.AddButtonMessage( this.gameObject , "OnTap" );
    }

    public override void UpdateData() {
        base.UpdateData();
        nickNameLab.text = vo.user_info.Title;
        nameLab.text = vo.user_info.name;
        scoreLab.text = vo.weekly_score.ToString();
        levelLab.text = vo.user_info.level.ToString();
        roleSprite.spriteName = vo.user_info.hero_id.ToString();
        if ( numberLab != null ) {
            // Ranks above 50 leave numberLab's existing text unchanged.
            if ( vo.rank <= 50 ) {
                numberLab.text = vo.rank.ToString( );
            }
        }

        if ( myIconObject != null ) {
            if ( vo.user_info.uid == Global.UserData.uid ) {
                myIconObject.SetActive( true );
            }
            else {
                myIconObject.SetActive( false );
            }
        }
    }

    private void OnTap() {
        // A uid of 0 makes the row ignore taps.
        if ( vo.user_info.uid != 0 ) {
            if ( onTap != null ) {
                onTap.Invoke( vo.user_info );
            }
        }
    }
}
