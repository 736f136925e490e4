/*
 * Plays an animated popup for a reward or upgrade of the item held in vo. Open resets the labels
 * and fills the layout through the Update method chosen by titleName. It then hides the stars and
 * body, plays a sound by rarity and slides the title in. When that tween ends, the body appears,
 * MoveIn runs, the close button is wired, the info panel slides in for ItemGet and Powerup, and
 * stars and fireworks play by rarity. MemberPlus runs its own chain: MoveIn flies an icon copy in,
 * then the level flashes and the info panel slides in. The info panels oldObj and newObj are
 * created when missing and destroyed in DelayClosed.
 */
using UnityEngine;
using System.Collections;

public class UIPopupAnimationView : UIContainer 
{
	/// <summary>
	/// Besides picking the Update method in Open, the value decides whether closing waits for a
	/// demonstration (MemberGet), whether the info panel slides in (ItemGet, Powerup) and whether
	/// an icon copy flies in (MemberPlus).
	/// </summary>
	public enum TitleType { Powerup, ItemGet, ItemGetNoInfo, MemberGet, BuyTicket, MemberPlus };
	public TitleType titleName;
	/// <summary>
	/// Supplies the name, icon, levels, effects, exp and count shown; its Item.Rarity drives the
	/// sound, star count and fireworks.
	/// </summary>
	public UserWeaponVO vo;
	/// <summary>
	/// Called with null from DelayClosed once the popup has finished closing.
	/// </summary>
	public GUIController.OnOverDelegate onOver = null;
	
	public GameObject topObject;
	public GameObject iconObject;
	public GameObject bottomObject;
	public GameObject starObject;
	public GameObject infoObject;
	public GameObject moveObject;
	public GameObject newObject;
	public UISprite topSprite;
	public UISprite iconSprite;
	public UILabel nameLab;
	public UILabel levelLab;
	public UILabel oldLevelLab;
	public UIAtlas jobAtlas;
	
	/// <summary>
	/// Filled by Init from the children named "1" to "6" under starObject; ParticleAnimation shows
	/// one per rarity step.
	/// </summary>
	private GameObject star1Object;
	private GameObject star2Object;
	private GameObject star3Object;
	private GameObject star4Object;
	private GameObject star5Object;
	private GameObject star6Object;
	/// <summary>
	/// Info panels built from prefabs under infoObject; destroyed in DelayClosed, so the null
	/// checks in the Update methods build fresh ones on the next Open.
	/// </summary>
	private GameObject oldObj = null;
	private GameObject newObj = null;
	
	public UIPopupAnimationView() 
	{
	}
	
	/// <summary>
	/// Init runs here so the star references exist before Open; titleName and vo get defaults that
	/// callers replace by assigning them before Open.
	/// </summary>
	void Awake() 
	{
		Init();
		titleName = TitleType.ItemGet;
		vo = Global.UserData.GetUserWeaponById(Global.UserData.user_equiped.princess_id);
	}
	
	public override void Init()
	{
		base.Init();
		// Each of the six children must exist under starObject, otherwise reading .gameObject
		// throws.
		star1Object = starObject.transform.FindChild("1").gameObject;
		star2Object = starObject.transform.FindChild("2").gameObject;
		star3Object = starObject.transform.FindChild("3").gameObject;
		star4Object = starObject.transform.FindChild("4").gameObject;
		star5Object = starObject.transform.FindChild("5").gameObject;
		star6Object = starObject.transform.FindChild("6").gameObject;
	}
	
	public override void Open()
	{	
		base.Open();
		// Taps do nothing while the title slides in; OnTitleMove_Finish adds the handler back.
		RemoveButtonMessage(closeObject);
		
		// Both labels are cleared and shown here; only Powerup and MemberPlus fill them, and those
		// hide levelLab until its reveal.
		levelLab.gameObject.SetActive(true);
		oldLevelLab.gameObject.SetActive(true);
		levelLab.text = string.Empty;
		oldLevelLab.text = string.Empty;
		
		switch(titleName) {
		case TitleType.Powerup:
			UpdatePowerup();
			break;
		case TitleType.ItemGet:
			UpdateItemGet();
			break;
		case TitleType.ItemGetNoInfo:
			UpdateItemGetNoInfo();
			break;
		case TitleType.MemberGet:
			UpdateMemberGet();
			break;
		case TitleType.BuyTicket:
			UpdateBuyTicket();
			break;
		case TitleType.MemberPlus:
			UpdateMemberPlus();
			break;
		}
		
		// star enable off
		star1Object.SetActive(false);
		star2Object.SetActive(false);
		star3Object.SetActive(false);
		star4Object.SetActive(false);
		star5Object.SetActive(false);
		star6Object.SetActive(false);
		
		// Stays hidden until OnTitleMove_Finish shows it.
		bodyObject.SetActive(false);
		
		// Rarity 5 and above gets the big sound, 3 or 4 the medium one, and anything lower,
		// including 0, the small one.
		if(vo.Item.Rarity > 4) {
			AudioController.Instance.AddSound("Battle/09 level up or receive item BIG");
		} else if(vo.Item.Rarity > 2) {
			AudioController.Instance.AddSound("Battle/10 level up or receive item MED");
		} else {
			AudioController.Instance.AddSound("Battle/11 level up or receive item SMALL");
		}
		
		OnTitleMove();
	}
	
	public override void OnCloseTap()
	{
		base.OnCloseTap();
		// Unhooking after the first tap keeps later taps from starting the close again.
		RemoveButtonMessage(closeObject);
	}
	
	public override void Closed()
	{
		base.Closed();
		
		// For MemberGet, DelayClosed runs as the callback of OnDemonstrateOpen for the job's
		// FollowerId; every other type finishes at once.
		if(titleName == TitleType.MemberGet) {
			GUIController.Instance.OnDemonstrateOpen(GameConfig.GetJobById(vo.item_id).FollowerId, 5, DelayClosed, false);
		} else {
			DelayClosed(null);
		}
	}
	
	void DelayClosed(object obj)
	{
		// The play_animation event is sent only for ItemGet, and only while battleOverExpObject
		// exists and animationList is empty.
		if(titleName == TitleType.ItemGet && GUIController.Instance.battleOverExpObject != null && GUIController.Instance.animationList.Count == 0) {
			SendEvent("play_animation");
		}
		
		if(onOver != null) {
			onOver(null);
		}
		
		// Destroying both panels here lets the next Open recreate them from scratch.
		Destroy(oldObj);
		Destroy(newObj);
		
		GUIController.Instance.OnPopupAnimationClose();
	}
	
	void UpdatePowerup()
	{
		infoObject.SetActive(true);
		moveObject.SetActive(true);
		newObject.SetActive(false);
		
		topSprite.spriteName = "Powerup";
		topSprite.MakePixelPerfect();	

		UFactory.BindItemAtlas(iconSprite, vo.Item);
		nameLab.text = vo.Item.Name;
		// The old label shows one level below the current one, e.g. item_level 7 gives "+6", and
		// OnInfoMove_Finish swaps it for "+7".
		oldLevelLab.text = "+" + (vo.item_level - 1).ToString();
		levelLab.text = "+" + vo.item_level.ToString();
		levelLab.gameObject.SetActive(false);
		
		// The upper panel (y 54) shows the previous effect with a full bar (min and max both
		// last_need_exp); the lower one (y -54) shows the current effect with a bar from 0 to
		// need_exp.
		if(oldObj == null) {
			oldObj = CreateGameObject("UI/UIItemInfo");
		}
		oldObj.transform.parent = infoObject.transform;
		oldObj.transform.localPosition = new Vector3(0f, 54f, 0f);
		oldObj.transform.localScale = Vector3.one;
		UIItemInfo objItemInfo = oldObj.GetComponent<UIItemInfo>();
		objItemInfo.effect = vo.last_effect;
		objItemInfo.minExp = vo.last_need_exp;
		objItemInfo.maxExp = vo.last_need_exp;
		objItemInfo.vo = vo;
		objItemInfo.UpdateData();
		
		if(newObj == null) {
			newObj = CreateGameObject("UI/UIItemInfo");
		}
		newObj.transform.parent = infoObject.transform;
		newObj.transform.localPosition = new Vector3(0f, -54f, 0f);
		newObj.transform.localScale = Vector3.one;
		UIItemInfo objItemInfo2 = newObj.GetComponent<UIItemInfo>();
		objItemInfo2.effect = vo.effect;
		objItemInfo2.minExp = 0;
		objItemInfo2.maxExp = vo.need_exp;
		objItemInfo2.vo = vo;
		objItemInfo2.UpdateData();
	}
	
	void UpdateItemGet()
	{
		infoObject.SetActive(true);
		moveObject.SetActive(false);
		// The newObject badge is shown only when item_count is exactly 1.
		if(vo.item_count == 1) newObject.SetActive(true);
		else newObject.SetActive(false);
		
		topSprite.spriteName = "ItemGet";
		topSprite.MakePixelPerfect();	
		
		UFactory.BindItemAtlas(iconSprite, vo.Item);
		nameLab.text = vo.Item.Name;
		levelLab.text = string.Empty;
		
		if(newObj == null) {
			newObj = CreateGameObject("UI/UIItemInfo");
		}
		newObj.transform.parent = infoObject.transform;
		newObj.transform.localPosition = new Vector3(0f, 0f, 0f);
		newObj.transform.localScale = Vector3.one;
		UIItemInfo objItemInfo = newObj.GetComponent<UIItemInfo>();
		objItemInfo.effect = vo.effect;
		objItemInfo.minExp = 0;
		// This single centred panel uses last_need_exp as its bar maximum, not need_exp.
		objItemInfo.maxExp = vo.last_need_exp;
		objItemInfo.vo = vo;
		objItemInfo.UpdateData();
	}
	
	void UpdateItemGetNoInfo()
	{
		infoObject.SetActive(false);
		moveObject.SetActive(false);
		newObject.SetActive(false);

		topSprite.spriteName = "ItemGet";
		topSprite.MakePixelPerfect();	
		
		UFactory.BindItemAtlas(iconSprite, vo.Item);
		// These two ids put " X " between name and count; all others use a single space.
		if(vo.item_id == 4013002 || vo.item_id == 4011002) {
			nameLab.text = vo.Item.Name + " X " + UTools.ShortCount(vo.item_count);
		} else {
			nameLab.text = vo.Item.Name + " " + UTools.ShortCount(vo.item_count);
		}
		levelLab.text = string.Empty;
	}
	
	void UpdateMemberGet()
	{
		infoObject.SetActive(false);
		moveObject.SetActive(false);
		newObject.SetActive(false);
		
		topSprite.spriteName = "MemberGet";
		topSprite.MakePixelPerfect();	
		
		nameLab.text = vo.Item.Name;
		levelLab.text = string.Empty;
		// The member icon comes from jobAtlas, with the sprite named after item_id, not from the
		// item atlas.
		iconSprite.atlas = jobAtlas;
		iconSprite.spriteName = vo.item_id.ToString();
	}
	
	void UpdateBuyTicket()
	{
		infoObject.SetActive(false);
		moveObject.SetActive(false);
		newObject.SetActive(false);

		topSprite.spriteName = "Successful";
		topSprite.MakePixelPerfect();	
		
		UFactory.BindItemAtlas(iconSprite, vo.Item);
		nameLab.text = vo.Item.Name + " " + UTools.ShortCount(vo.item_count);
		levelLab.text = string.Empty;
	}
	
	void UpdateMemberPlus()
	{
		infoObject.SetActive(true);
		moveObject.SetActive(false);
		newObject.SetActive(false);

		topSprite.spriteName = "MemberGet";
		topSprite.MakePixelPerfect();	
		
		// The follower id is 2000 plus item_id, e.g. item_id 15 looks up 2015. If none is found,
		// the icon, name, labels and panel are left as they were.
		UserFollowerVO followerVO = Global.UserData.GetFollowerById(2000 + vo.item_id);
		if(followerVO != null) {
			iconSprite.atlas = jobAtlas;
			iconSprite.spriteName = vo.item_id.ToString();
			
			nameLab.text = vo.Item.Name;
			levelLab.text = "+" + followerVO.plus_level;
			// The old label is empty at plus_level 1 or lower, otherwise the bare number; e.g.
			// plus_level 3 shows "3", then "+3" in OnMemberLevelShow.
			oldLevelLab.text = (followerVO.plus_level <= 1) ? string.Empty : followerVO.plus_level.ToString();
			levelLab.gameObject.SetActive(false);
			
			if(newObj == null) {
				newObj = CreateGameObject("UI/UIMemberPlusInfo");
			}
			newObj.transform.parent = infoObject.transform;
			newObj.transform.localPosition = Vector3.zero;
			newObj.transform.localScale = Vector3.one;
			UIMemberPlusInfo objMemberPlusInfo = newObj.GetComponent<UIMemberPlusInfo>();
			objMemberPlusInfo.vo = followerVO;
			objMemberPlusInfo.UpdateData();	
		}
	}
	
	/// <summary>
	/// Any leftover tween is removed first so only the new one drives topObject; it slides from
	/// iScreenWidth to x 0 in 0.3 s, keeping y.
	/// </summary>
	private void OnTitleMove()
	{		
		Destroy(topObject.GetComponent<TweenPosition>());
		TweenPosition pos = topObject.AddComponent<TweenPosition>();
		pos.from = new Vector3(iScreenWidth, topObject.transform.localPosition.y);
		pos.to = new Vector3(0f, topObject.transform.localPosition.y);
		pos.duration = 0.3f;
		pos.onFinished += OnTitleMove_Finish;
	}
	
	/// <summary>
	/// The icon is put back at x 0 before MoveIn reparents the level labels onto it, and the info
	/// panel stays hidden until its own slide.
	/// </summary>
	private void OnTitleMove_Finish(UITweener tweener)
	{
		Destroy(tweener);
		
		bodyObject.SetActive(true);
		
		infoObject.SetActive(false);
		SetLocalX(iconObject, 0);
		MoveIn();
		
		if(titleName == TitleType.ItemGet || titleName == TitleType.Powerup) {
			// Invoke and StartCoroutine take method names as strings, so renaming OnInfoMove,
			// OnIconMove or ParticleAnimation breaks these calls without a compile error.
			Invoke("OnInfoMove", 1f);
		}
		
		AddButtonMessage(closeObject, "OnCloseTap");
		
		StartCoroutine("ParticleAnimation");
	}
	
	private void OnInfoMove()
	{
		Destroy(infoObject.GetComponent<TweenPosition>());
		infoObject.SetActive(true);
		TweenPosition pos = infoObject.AddComponent<TweenPosition>();
		pos.from = new Vector3(iScreenWidth, infoObject.transform.localPosition.y);
		pos.to = new Vector3(74f, infoObject.transform.localPosition.y);
		pos.duration = 0.5f;
		pos.onFinished += OnInfoMove_Finish;
		
		// A coroutine cannot start on an inactive object, so the icon bounce is skipped then.
		if(this.gameObject.activeSelf) {
			StartCoroutine("OnIconMove");
		}
		
		// The old level shows while the panel slides; OnInfoMove_Finish swaps in the new one.
		levelLab.gameObject.SetActive(false);
		oldLevelLab.gameObject.SetActive(true);
	}
	
	private void OnInfoMove_Finish(UITweener tweener)
	{
		Destroy(tweener);

		levelLab.gameObject.SetActive(true);
		oldLevelLab.gameObject.SetActive(false);
		
		// Pop effect: the label jumps to double size and shrinks back to its original scale over
		// 0.5 s.
		var tempScale = levelLab.transform.localScale;
		levelLab.transform.localScale *= 2;
		TweenScale.Begin(levelLab.gameObject, 0.5f, tempScale);
	}
	
	/// <summary>
	/// Bounce: the icon goes to x -450, then swings back to -198 with shrinking overshoots (-300,
	/// -250, -210) and shorter steps, ending at -198 after about 2.07 s in total; y is kept.
	/// </summary>
	IEnumerator OnIconMove()
	{
		yield return new WaitForSeconds(0.38f);
		TweenPosition.Begin(iconObject, 0.38f, new Vector3(-450, iconObject.transform.localPosition.y, 0));
		yield return new WaitForSeconds(0.38f);
		TweenPosition.Begin(iconObject, 0.32f, new Vector3(-198, iconObject.transform.localPosition.y, 0));
		yield return new WaitForSeconds(0.32f);
		TweenPosition.Begin(iconObject, 0.26f, new Vector3(-300, iconObject.transform.localPosition.y, 0));
		yield return new WaitForSeconds(0.26f);
		TweenPosition.Begin(iconObject, 0.22f, new Vector3(-198, iconObject.transform.localPosition.y, 0));
		yield return new WaitForSeconds(0.22f);
		TweenPosition.Begin(iconObject, 0.18f, new Vector3(-250, iconObject.transform.localPosition.y, 0));
		yield return new WaitForSeconds(0.18f);
		TweenPosition.Begin(iconObject, 0.13f, new Vector3(-198, iconObject.transform.localPosition.y, 0));
		yield return new WaitForSeconds(0.13f);
		TweenPosition.Begin(iconObject, 0.12f, new Vector3(-210, iconObject.transform.localPosition.y, 0));
		yield return new WaitForSeconds(0.12f);
		TweenPosition.Begin(iconObject, 0.08f, new Vector3(-198, iconObject.transform.localPosition.y, 0));
		yield return new WaitForSeconds(0.08f);
	}

	/// <summary>
	/// One star per rarity point up to six, each after 0.3 s (0.2 s for the fifth and sixth) with a
	/// Stars burst. Even rarities use a second set of burst positions and move each star 40 right;
	/// the third ParticleEffect argument is 1 below rarity 3, else 4. E.g. rarity 4 shows stars 1
	/// to 4 with bursts at x 200, -200, 600, -600.
	/// </summary>
	IEnumerator ParticleAnimation()
	{
		if(vo.Item.Rarity > 0) {
			yield return new WaitForSeconds(0.3f);
			ParticleEffect("Stars", new Vector3((vo.Item.Rarity%2 == 0) ? 200:0,455, -3000), (vo.Item.Rarity < 3) ? 1:4);
			star1Object.SetActive(true);
			star1Object.transform.localScale = Vector3.one;
			TweenScale.Begin(star1Object, 0.2f, new Vector3(50f,50f));
			if(vo.Item.Rarity%2 == 0) star1Object.transform.localPosition += new Vector3(40f, 0f);
		}
		
		if(vo.Item.Rarity > 1) {
			yield return new WaitForSeconds(0.3f);
			ParticleEffect("Stars", new Vector3((vo.Item.Rarity%2 == 0) ? -200:-400 ,455, -3000), (vo.Item.Rarity < 3) ? 1:4);
			star2Object.SetActive(true);
			star2Object.transform.localScale = Vector3.one;
			TweenScale.Begin(star2Object, 0.2f, new Vector3(50f,50f));
			if(vo.Item.Rarity%2 == 0) star2Object.transform.localPosition += new Vector3(40f, 0f);
		}

		if(vo.Item.Rarity > 2) {
			yield return new WaitForSeconds(0.3f);
			ParticleEffect("Stars", new Vector3((vo.Item.Rarity%2 == 0) ? 600:400 ,455, -3000), (vo.Item.Rarity < 3) ? 1:4);
			star3Object.SetActive(true);
			star3Object.transform.localScale = Vector3.one;
			TweenScale.Begin(star3Object, 0.2f, new Vector3(50f,50f));
			if(vo.Item.Rarity%2 == 0) star3Object.transform.localPosition += new Vector3(40f, 0f);
		}
		
		if(vo.Item.Rarity > 3) {
			yield return new WaitForSeconds(0.3f);
			ParticleEffect("Stars", new Vector3((vo.Item.Rarity%2 == 0) ? -600:-800 ,455, -3000), (vo.Item.Rarity < 3) ? 1:4);
			star4Object.SetActive(true);
			star4Object.transform.localScale = Vector3.one;
			TweenScale.Begin(star4Object, 0.2f, new Vector3(50f,50f));
			if(vo.Item.Rarity%2 == 0) star4Object.transform.localPosition += new Vector3(40f, 0f);
		}
		
		if(vo.Item.Rarity > 4) {
			yield return new WaitForSeconds(0.2f);
			ParticleEffect("Stars", new Vector3((vo.Item.Rarity%2 == 0) ? 1200:800 ,455, -3000), (vo.Item.Rarity < 3) ? 1:4);
			star5Object.SetActive(true);
			star5Object.transform.localScale = Vector3.one;
			TweenScale.Begin(star5Object, 0.2f, new Vector3(50f,50f));
			if(vo.Item.Rarity%2 == 0) star5Object.transform.localPosition += new Vector3(40f, 0f);
		}
		
		if(vo.Item.Rarity > 5) {
			yield return new WaitForSeconds(0.2f);
			ParticleEffect("Stars", new Vector3((vo.Item.Rarity%2 == 0) ? -1000:-1200 ,455, -3000), (vo.Item.Rarity < 3) ? 1:4);
			star6Object.SetActive(true);
			star6Object.transform.localScale = Vector3.one;
			TweenScale.Begin(star6Object, 0.2f, new Vector3(50f,50f));
			if(vo.Item.Rarity%2 == 0) star6Object.transform.localPosition += new Vector3(40f, 0f);
		}
		
		// This bottom burst and the two Fireworks play at every rarity, even 0; rarity 3 and above
		// adds a second wave.
		yield return new WaitForSeconds(0.3f);					
		ParticleEffect("Stars", new Vector3(0,-455, -3000), (vo.Item.Rarity < 3) ? 1:4);
		yield return new WaitForSeconds(0.3f);					
		ParticleEffect("Fireworks", new Vector3(-3800,1708, 0));
		yield return new WaitForSeconds(0.3f);
		ParticleEffect("Fireworks", new Vector3(3800,1708, 0));
		
		if(vo.Item.Rarity > 2) {
			yield return new WaitForSeconds(0.3f);					
			ParticleEffect("Fireworks2", new Vector3(0,-500, 0));
			yield return new WaitForSeconds(0.3f);					
			ParticleEffect("Fireworks", new Vector3(-3000,-1600, 0));
			yield return new WaitForSeconds(0.3f);
			ParticleEffect("Fireworks", new Vector3(3000,-1600, 0));
		}
	}
	
	/// <summary>
	/// For MemberPlus, a copy of iconObject flies from -iScreenWidth to x 0 at y -106 in 0.4 s.
	/// Then both level labels are reparented onto iconObject at the same spot, so they move with
	/// its bounce.
	/// </summary>
	public override void MoveIn()
	{
		base.MoveIn();
		
		if(titleName == TitleType.MemberPlus) {
			GameObject iconCopyObject = Instantiate(iconObject) as GameObject;
			iconCopyObject.transform.parent = this.transform;
			iconCopyObject.transform.localScale = Vector3.one;
			iconCopyObject.transform.localPosition = new Vector3(-iScreenWidth, -106f);
			var tempPosition = TweenPosition.Begin(iconCopyObject, 0.4f, new Vector3(0, -106f));
			// Assigning with = replaces any finish handler rather than adding to it.
			tempPosition.onFinished = OnIconCopyFinish;
		}
		
		oldLevelLab.transform.parent = iconObject.transform;
		levelLab.transform.parent = iconObject.transform;
		oldLevelLab.transform.localPosition = new Vector3(25, -55, -1);
		levelLab.transform.localPosition = new Vector3(25, -55, -1);
	}
	
	/// <summary>
	/// Destroys the whole icon copy, not just its tween, then shows the level at once and slides
	/// the info panel in 2 s later.
	/// </summary>
	private void OnIconCopyFinish(UITweener tweener)
	{
		Destroy(tweener.gameObject);
		
		ParticleEffect("Stars", new Vector3(0, -455, -3000));
		
		Invoke("OnMemberLevelShow", 0);
		Invoke("OnMemberInfoMove", 2);		
	}
	
	private void OnMemberLevelShow()
	{
		levelLab.gameObject.SetActive(true);
		oldLevelLab.gameObject.SetActive(false);
		
		var tempScale = levelLab.transform.localScale;
		// Pop effect: the label jumps to five times its size and shrinks back over 0.2 s.
		levelLab.transform.localScale *= 5;
		TweenScale.Begin(levelLab.gameObject, 0.2f, tempScale);
	}
	
	/// <summary>
	/// Same slide as OnInfoMove, but it leaves the labels alone; its finish starts the member
	/// panel's animation.
	/// </summary>
	private void OnMemberInfoMove()
	{
		Destroy(infoObject.GetComponent<TweenPosition>());
		infoObject.SetActive(true);
		TweenPosition pos = infoObject.AddComponent<TweenPosition>();
		pos.from = new Vector3(iScreenWidth, infoObject.transform.localPosition.y);
		pos.to = new Vector3(74f, infoObject.transform.localPosition.y);
		pos.duration = 0.5f;
		pos.onFinished += OnMemberInfoMove_Finish;
		
		if(this.gameObject.activeSelf) {
			StartCoroutine("OnIconMove");
		}
	}
	
	private void OnMemberInfoMove_Finish(UITweener tweener)
	{
		Destroy(tweener);
		// newObj stays null when UpdateMemberPlus found no follower.
		if(newObj != null) {
			newObj.GetComponent<UIMemberPlusInfo>().Animation();
		}
	}
}
