/*
 * Drives one gacha result card from covered back to revealed picture. InitCardByVo binds the
 * result and the card back, then the card is revealed by one of two paths. A tap flips it with a
 * rarity effect, and a later tap asks for item info. StartCircling instead runs a timed spin that
 * shows the star-level back and then the picture, and calls onOver when it ends. Both paths show
 * the "new" marker when the result counts as newly obtained.
 */
using UnityEngine;
using System.Collections;

public class UIGachaChild : UIElement {

	public delegate void OnShowItemInfoHandler(UserGachaVO vo);
    public delegate void OnOpenCardHandler(UIGachaChild item);

    public enum State{
		Covered,
		Tweening,
		Open
	}

    private const string PREMIUM_CARD_BG = "EmptyPremiumCard";
    private const string COMMON_CARD_BG = "EmptyCommonCard";

	/// <summary>
	/// Turns the card's button on or off, so the card can be made to ignore taps.
	/// </summary>
	public bool Touchable { 
		get {return UIButton.enabled;} 
		set {UIButton.enabled = value;}
	}

    public GameObject iconObject;
    public UISprite backgroundSprite;
    public UISprite picSprite;
    public GameObject newObject;

    public UIButtonMessage UIButton;

    public EffectShell openEffect_1;
    public EffectShell openEffect_2;
    public EffectShell openEffect_3;

    public GUIController.OnOverDelegate onOver;
    public OnShowItemInfoHandler onShowItemInfo;
    public OnOpenCardHandler onOpenCard;

    public UserGachaVO vo;

    public UIAtlas jobAtlas;

    public bool isNew;

    private EffectShell openEffect;
    /// <summary>
    /// Covered accepts a tap to flip, and Open accepts a tap to show info; OnButtonClick ignores
    /// Tweening.
    /// </summary>
    private State state = State.Covered;

	#region Unity functions
    void Awake(){
        Init();
    } 
	#endregion

    public override void Init(){
        base.Init();
        newObject.SetActive(false);
        iconObject.SetActive(false);
        picSprite.gameObject.SetActive(false);
        backgroundSprite.gameObject.SetActive(true);

        UIButton.target = gameObject;
        UIButton.functionName = "OnButtonClick";
    }

    /// <summary>
    /// Types 1 and 2 take the picture from the item atlas. Type 3 uses jobAtlas, with target_id as
    /// the sprite name, and only when jobAtlas is set. Premium cards get the premium back.
    /// </summary>
    public void InitCardByVo(UserGachaVO gachaVo, bool isPremium) {
        vo = gachaVo;
		state = State.Covered;
        isNew = CheckIsNewItem();
        if (vo.type == 1 || vo.type == 2) {
            UFactory.BindItemAtlas(picSprite, GameConfig.GetItemById(vo.target_id));
        } else if (vo.type == 3 && jobAtlas != null) {
			picSprite.atlas = jobAtlas;
			picSprite.spriteName = vo.target_id.ToString();
        }

        if (isPremium) {
            backgroundSprite.spriteName = PREMIUM_CARD_BG;
        } else {
            backgroundSprite.spriteName = COMMON_CARD_BG;
        }
    }

    /// <summary>
    /// Recomputes isNew from the weapon count alone: it is true only when the player holds exactly
    /// one of that weapon.
    /// </summary>
    public void StartCircling() {
        UserWeaponVO item = Global.UserData.GetUserWeaponById(vo.target_id);
        if (item != null && item.item_count == 1) {
            isNew = true;
        } else {
            isNew = false;
        }
        newObject.SetActive(false);
        StartCoroutine(Circling(25));
    }

    /// <summary>
    /// Each loop pass tweens to 180° and snaps back to 0°, lasting 0.05 + i*0.005 seconds. With 25
    /// passes the spin slows from 0.05 s to 0.17 s per turn and takes 2.75 s in all. Then comes a
    /// slow turn that shows the star back and a turn back that shows the picture. onOver is called
    /// after a final 1.5 s pause.
    /// </summary>
    IEnumerator Circling(int number) {
        iconObject.SetActive(true);
        backgroundSprite.gameObject.SetActive(true);
        picSprite.gameObject.SetActive(false);
        backgroundSprite.spriteName = "EmptyLevel1";

        for(int i=0; i<number; i++) {
			TweenRotation.Begin(gameObject, 0.05f+i*0.005f, Quaternion.Euler(new Vector3(0, 180, 0)));
   
			yield return new WaitForSeconds(0.05f+i*0.005f);

			gameObject.transform.localRotation = Quaternion.Euler(Vector3.zero);
		}

        yield return new WaitForSeconds(0.5f);

		TweenRotation.Begin(gameObject, 0.3f, Quaternion.Euler(new Vector3(0, 180, 0)));

        yield return new WaitForSeconds(0.15f);
        // Stars above 5 use the level-5 back, so 3 stars gives "EmptyLevel3" and 7 stars gives
        // "EmptyLevel5".
        if (vo.star < 5) {
            backgroundSprite.spriteName = "EmptyLevel" + vo.star;
        } else {
            backgroundSprite.spriteName = "EmptyLevel5";
        }
        
        yield return new WaitForSeconds(0.15f);

        yield return new WaitForSeconds(0.5f);
		TweenRotation.Begin(gameObject, 0.3f, Quaternion.Euler(new Vector3(0, 0, 0)));

        yield return new WaitForSeconds(0.15f);

        if (vo.type == 2) {
            UFactory.BindItemAtlas(picSprite, GameConfig.GetItemById(vo.target_id));
        } else if (vo.type == 1) {
            UFactory.BindItemAtlas(picSprite, GameConfig.GetItemById(vo.target_id));
        } else if (vo.type == 3) {
			picSprite.atlas = jobAtlas;
			picSprite.spriteName = vo.target_id.ToString();
        }

        picSprite.gameObject.SetActive(true);
        backgroundSprite.gameObject.SetActive(false);
        iconObject.SetActive(false);

        yield return new WaitForSeconds(0.15f);
        if (isNew) {
            newObject.SetActive(true);
        } else {
            newObject.SetActive(false);
        }
		gameObject.transform.localRotation = Quaternion.Euler(Vector3.zero);
        yield return new WaitForSeconds(1.5f);

        if (onOver != null) {
            onOver(this);
        }
    }

    /// <summary>
    /// Turns off the effect from a previous flip before activating the one chosen for this result.
    /// </summary>
    private void StartTurnCard() {
        if(openEffect != null) {
            openEffect.Active = false;
        }
        openEffect = GetOpenCardEffect();
        openEffect.Active = true;
        openEffect.ShowParticleEffect(1f);
        state = State.Tweening;
        StartCoroutine("OnTurning");
    }

    /// <summary>
    /// The card turns to 90°, where it is edge-on, and the back is swapped for the picture while it
    /// is edge-on. It then turns back to 0°.
    /// </summary>
    IEnumerator OnTurning() {
        if (onOpenCard !=null)
            onOpenCard(this);

        state = State.Open;
		TweenRotation.Begin(gameObject, 0.15f, Quaternion.Euler(new Vector3(0, 90, 0)));

        yield return new WaitForSeconds(0.15f);

        picSprite.gameObject.SetActive(true);
        backgroundSprite.gameObject.SetActive(false);

		TweenRotation.Begin(gameObject, 0.15f, Quaternion.Euler(new Vector3(0, 0, 0)));

        yield return new WaitForSeconds(0.2f);
        if (isNew) {
            newObject.SetActive(true);
        }
    }

    /// <summary>
    /// Type 3 results always use the third effect. Items with rarity below 3 use the first, rarity
    /// 3 or 4 the second, and anything else the first.
    /// </summary>
    private EffectShell GetOpenCardEffect() {
        if (vo.type==3){
            return openEffect_3;
        }

        int rarity = GameConfig.GetItemById(vo.target_id).Rarity;
        if (rarity < 3) {
            return openEffect_1;
        } else if (rarity < 5
                  ) {
                      return openEffect_2;
        } else {
            return openEffect_1;
        }
    }

    public void ResetCard(){
        picSprite.gameObject.SetActive(false);
        backgroundSprite.gameObject.SetActive(true);
        if (openEffect != null) {
            openEffect.Active = false;
        }
    }

    /// <summary>
    /// Returns false when no user data is loaded. Otherwise it returns true when the player holds
    /// exactly one of that weapon, or, for a type-3 result, when the matching follower exists with
    /// plus_level 0.
    /// </summary>
    private bool CheckIsNewItem() {
        if(Global.UserData == null)
            return false;

        UserWeaponVO item = Global.UserData.GetUserWeaponById(vo.target_id);
        if (item != null && item.item_count == 1) {
            return true;
        }else if(vo.type == 3){
            UserFollowerVO followerVO = Global.UserData.GetFollowerByJob(vo.target_id);
            if(followerVO != null && followerVO.plus_level == 0) {
				return true;
			}
        }
		return false;
    }

    public void OnButtonClick() {
		switch (state) {
		case State.Covered:
            StartTurnCard();
			break;
        case State.Open:
            if (onShowItemInfo != null) {
                onShowItemInfo(vo);
            }
			break;
		}
    }
}
