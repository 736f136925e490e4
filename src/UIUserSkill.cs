/// <summary>
/// Shows the user's hero skill: UpdateData looks up the hero by userVO.hero_id, writes the
/// localized level and skill name, picks the sprite from the hero's job, and shows or hides
/// moreObject by hideMore.
/// </summary>
public class UIUserSkill : UIElement {
    public UnityEngine.GameObject moreObject;
    public UILabel nameLab;
    public UISprite picSprite;
    public UILabel levelLab;

    public bool hideMore = false;
    public UserInfoVO userVO;

    private void Awake() {
        Init();
    }

    public override void Init() {
        base.Init();
    }

    public override void UpdateData() {
        base.UpdateData();
        CharacterVO cVO = GameConfig.GetCharacterById( userVO.hero_id );

        levelLab.text = L( "labLv" ) + userVO.hero_skill_level.ToString();
        nameLab.text = cVO.SkillName;

        if ( hideMore ) {
            moreObject.SetActive( false );
        }
        else {
            moreObject.SetActive( true );
        }
        picSprite.spriteName = cVO.Job.ToString();
    }
}
