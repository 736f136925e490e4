/*
 * Plays the summon reveal. On Open it reads summonVoList, picks a mode from its count, and builds
 * move records that pair each result with a pooled card and a target position. A box effect plays
 * and, 1.2 seconds later, the cards tween in and become tappable. Each opened card drives the
 * continue and close buttons. In batch mode the continue button sweeps the ten grid cards away and
 * brings the eleventh to the center; an opened reward can also bring up a popup and a share
 * prompt.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class UISummonView : UIContainer
{	
	public delegate void OnCardMoveOverHandler(int index = 0);
public enum SummonType
{
	Common = 0,
	Premium = 1
}
public enum Mode
{
	None = 0,			// Clean card
	SingleCard = 1,		// A card
	BatchCards = 2,		// Ten cards
}
/// <summary>
/// Resources path of the card prefab; it is loaded once in BuildCardList and instantiated eleven
/// times.
/// </summary>
public const string GACHA_CHILD_PATH = "Prefab/UI/UIGachaChild";

public UISummonBoxEffect boxEffect;

public GameObject addtionalCardEffect;
public GameObject continueObject;			// 继续按钮
/// <summary>
/// Eleven pooled cards, built once in Init and reused by every Open; cardList[i] is paired with
/// summonVoList[i] when the move list is built.
/// </summary>
private List<UIGachaChild> cardList;
/// <summary>
/// Rebuilt on each Open by SetCardMoveList. In batch mode entries 0 to 9 are the grid and entry 10
/// is the extra card revealed after Continue.
/// </summary>
private List<MoveCardVO> moveVOList;
public SummonType summonType = SummonType.Common;

/// <summary>
/// Recomputed from summonType in InitData and passed to every card through InitCardByVo.
/// </summary>
private bool isPremiumSet = false;

public GUIController.OnOverDelegate onOver = null;

public List<UserGachaVO> summonVoList;		// 召唤列表
public GUIController.OnOverDelegate onSummonOver = null;

private Mode mode = Mode.None;

/// <summary>
/// Counts OnCardOpened calls since the last Open; compared with 1, 10 and above 10 to switch the
/// buttons.
/// </summary>
private int openedCardNum;

public Transform cardGroup;					// 牌的组合体	

/// <summary>
/// Holds the single-card reward until the delayed ShowAnimation call one second after opening.
/// </summary>
private UserGachaVO tempGachaVO;			// 临时用于全屏显示的奖励

void Awake()
{
	Init ();
}

public override void Init( ){
	base.Init();
	
	// 设置被动按钮
	closeObject.SetActive(false);
	continueObject.SetActive(false);
	addtionalCardEffect.SetActive(false);
	
	AddButtonMessage(continueObject, "OnContinuedBtnClick");
	
	// The card pool must exist before Open, because HideAllCards and SetCardMoveList index into
	// it.
	BuildCardList();

  boxEffect.Init();
}

// 开启
public override void Open()
{
	base.Open();
  
  InitData();
  
  continueObject.SetActive(false);
  closeObject.SetActive(false);
  
  // Resets every pooled card before the effect, so cards left over from the previous summon do not
  // show.
  HideAllCards();
  
  // Ends with a delayed call to StartCardMove, which checks the mode set above.
  StartSummonEffect();
}

// 关闭回掉
public override void Closed()
{
	base.Closed();
	
	// 触发关闭时需要的回掉，或者直接关闭
  if (onOver != null)
  {
    onOver(null);
  }
  
  GUIController.Instance.OnSummonClose();
}

/// <summary>
/// Zero vector used as both the starting point of each card's tween and the target of the batch
/// sweep.
/// </summary>
private Vector3 outPos = new Vector3(0, -0, 0);

// 造牌起来
private void BuildCardList()
{
	cardList = new List<UIGachaChild>();
	
	UnityEngine.Object cardPrefab = Resources.Load(GACHA_CHILD_PATH);
	
	// Eleven cards: ten for the batch grid plus one extra, the same index range SetCardMoveList
	// reads in batch mode.
	for (int i = 0, len = 11; i < len; i++)
	{
		GameObject gameObject = Instantiate(cardPrefab) as GameObject;
		UIGachaChild uicard = gameObject.GetComponent<UIGachaChild>();
		
		uicard.name = "Card" + i;
		uicard.transform.parent = cardGroup;
		uicard.transform.localPosition = Vector3.zero;
		uicard.transform.localScale = Vector3.one;
		
		uicard.Active = false;
		
		cardList.Add(uicard);
	}
}

// 初始化数据
private void InitData()
{
  openedCardNum = 0;
  
  // One result selects SingleCard, more than one BatchCards, and zero None.
  int cardNum = summonVoList.Count;
  
  if (cardNum == 1)
  {
    mode = Mode.SingleCard;
  }
  else if (cardNum > 1) 
  {
    mode = Mode.BatchCards;
  }
  else 
  {
    mode = Mode.None;
    // With Mode.None no move list is built; StartCardMove then calls Closed instead of animating.
    return;
  }
  
  isPremiumSet = false;
  if (summonType == SummonType.Premium)
  {
    isPremiumSet = true;
  }
  
  SetCardMoveList();
}

// 设置牌的移动动画数组
private void SetCardMoveList()
{
  // Each Open replaces the list, so records from a previous summon are dropped.
  moveVOList = new List<MoveCardVO>();
  
  switch (mode)
  {
    case Mode.SingleCard:
      MoveCardVO vo;
      
      UserGachaVO gachaVO = summonVoList[0];
      UIGachaChild card = cardList[0];
      Vector3 toPos = new Vector3(0, 51, 0);
      float time = 0.3f;
      
      vo = GetMoveVO(gachaVO, card, toPos, time);
      moveVOList.Add(vo);
      break;
    case Mode.BatchCards:
      // Grid math: cards 0–4 land at x = -360, -180, 0, 180, 360 with y 180; cards 5–9 reuse those
      // x values with y -40.
      for (int i = 0, len = 10; i < len; i++) 
      {
				gachaVO = summonVoList[i];
				card = cardList[i];
        time = 0.2f;
        
        int x = 0;
        int y = 0;
        
        if (i < 5)
        {
          x = (i-2) * 180;
          y = 180;
        }
        else 
        {
          x = (i-7) * 180;
          y = -40;
        }
        
        toPos = new Vector3(x, y, 0);
        
        vo = vo = GetMoveVO(gachaVO, card, toPos, time);
        moveVOList.Add(vo);
      }
      
      // The batch path reads summonVoList[10] and cardList[10], so it expects eleven results. The
      // extra card targets the center (0, 51) with a slower 0.3 s move.
      gachaVO = summonVoList[10];
      card = cardList[10];
      toPos = new Vector3(0, 51, 0);
      time = 0.3f;
      
      vo = GetMoveVO(gachaVO, card, toPos, time);
      moveVOList.Add(vo);
      break;
    default:
      break;
  }
}

/// <summary>
/// Resets the card to its hidden start state, binds the result and hooks both card callbacks back
/// into this view before wrapping the move data.
/// </summary>
private MoveCardVO GetMoveVO(UserGachaVO gachaVo, UIGachaChild card, Vector3 newPos, float moveTime)
{
  card.InitCardByVo(gachaVo, isPremiumSet);
  card.transform.localPosition = outPos;
  card.Active = false;
  card.Touchable = false;
  card.onOpenCard = OnCardOpened;
	card.onShowItemInfo = OnShowItemInfo;
  
  MoveCardVO vo = new MoveCardVO()
  {
  	card = card,
    newPos = newPos,
    moveTime = moveTime
  };
  
  return vo;
}

// 开始召唤特效
private void StartSummonEffect()
{
  Debug.Log(">>>>>>>>>>>> Start Summon Effect >>>>>>>>>>>>>>");
  boxEffect.StartEffect();
  
  // Invoked by name; StartCardMove runs 1.2 seconds later, after the box effect has had time to
  // play, while the blast sound is queued with a 0.5 s delay.
  Invoke("StartCardMove", 1.2f);
  
  PlaySFX("UI/Summon/Blast", 0.5f);
}

// 隐藏所有卡牌
private void HideAllCards()
{
	if (cardList == null) {
		return;
	}
	
  for (int i = 0, len = cardList.Count; i < len; i++)
  {
    UIGachaChild card = cardList[i];
    card.ResetCard();
    card.Active = false;
    card.Touchable = false;
    card.transform.localPosition = Vector3.zero;
  }
}

// 召唤卡牌陆续移动结束
private void OnSingleCardMoveOver(int index)
{
  // Only the moved card becomes tappable, and onSummonOver fires once it has arrived.
  UIGachaChild card = moveVOList[index].card;
    card.Touchable = true;
  
  if (onSummonOver != null)
  {
    onSummonOver(this);
  }
}

// 10连召唤卡牌陆续移动结束
private void OnTenCardsMoveOver()
{
  // Only the ten grid cards are enabled here; card 10 stays untouchable until OnCleanCards moves
  // it.
  for (int i = 0, len = 10; i < len; i++)
  {
    UIGachaChild card = moveVOList[i].card;
    card.Touchable = true;
  }
  
  if (onSummonOver != null)
  {
    onSummonOver(this);
  }
}

// 开始卡牌移动动画
private void StartCardMove()
{
  switch (mode)
  {
    case Mode.None:
      Closed();
      return;
    case Mode.SingleCard:
      // Started by name with argument 0, the single card's index in moveVOList.
      StartCoroutine("OnSingleCardMoving", 0);
      break;
    case Mode.BatchCards:
      StartCoroutine("OnTenCardsMoving");
      break;
  }
}

// 单抽牌陆续移动动画
private IEnumerator OnSingleCardMoving(int index)
{
  MoveCardVO vo = moveVOList[index];
  vo.card.Active = true;
  TweenPosition.Begin(vo.card.gameObject, vo.moveTime, vo.newPos);
    
  yield return new WaitForSeconds(vo.moveTime);
  
  OnSingleCardMoveOver(index);
}

private IEnumerator OnTenCardsMoving()
{
  int i = 0;
  int ln = 10;
  MoveCardVO vo = null;
  // All ten tweens start in the same frame; the single wait below uses the last record's moveTime
  // (0.2 s) as the time for all of them.
  while(i < ln)
  {
    vo = moveVOList[i];
    vo.card.Active = true;
    vo.card.Touchable = false;
    TweenPosition.Begin(vo.card.gameObject, vo.moveTime, vo.newPos);
    i++;
  }
  
  yield return new WaitForSeconds(vo.moveTime);
  
  OnTenCardsMoveOver();
}

// If after ten tiime..close the cards
private IEnumerator OnCleanCards()
{
	MoveCardVO vo = null;
	float moveTime = 0.2f;
	
	// Sweep sequence: the ten grid cards tween back to outPos, then card 10 is shown and the ten
	// are hidden.
	addtionalCardEffect.SetActive(true);
	PlaySFX("UI/Summon/Narrow", 0);
	
	int i = 10;
	while(i > 0)
	{
		i--;
		vo = moveVOList[i];
		TweenPosition.Begin(vo.card.gameObject, moveTime, outPos);
	}
	yield return new WaitForSeconds(moveTime);
	
	// Card 10 is enabled only after the grid has had its 0.2 s to slide out.
	moveVOList[10].card.Active = true;
	
	i = 10;
	while(i > 0)
	{
		i--;
		vo = moveVOList[i];
		vo.card.Active = false;
	}
	
	// Reuses the single-card coroutine with index 10, so on arrival OnSingleCardMoveOver(10) makes
	// it tappable and fires onSummonOver again.
	StartCoroutine("OnSingleCardMoving", 10);
	
	yield return new WaitForSeconds(1.0f);
	
	// The extra-card effect stays on for one second after the last move starts.
	addtionalCardEffect.SetActive(false);
}

void OnCardOpened(UIGachaChild card)
{
  PlaySFX("UI/Summon/Open", 0);
  
  Debug.Log(">>>>>> On Card Opened: " + card.name);
  // In batch mode the ten grid opens come first, so the eleventh open is the extra card.
  openedCardNum++;
  
  if (mode == Mode.SingleCard)
  {
    if (openedCardNum >= 1)
    {
      continueObject.SetActive(false);
      closeObject.SetActive(true);
      // Stored for the parameterless ShowAnimation, which Invoke calls one second later.
      tempGachaVO = card.vo;
      Invoke("ShowAnimation", 1f);
    }
  }
  else if (mode == Mode.BatchCards)
  {
    if (openedCardNum == 10)
    {
      // All ten grid cards are open, so Continue is shown to reveal the extra card.
      continueObject.SetActive(true);
    }
    else if (openedCardNum > 10)
    {
      // The extra card is open too, so Continue is swapped for Close.
      continueObject.SetActive(false);
      closeObject.SetActive(true);
    }
  }
}

void OnShowItemInfo(UserGachaVO vo)
{
	Debug.Log(">>>>>> OnShowItemInfo: " + vo.target_id);
	ShowAnimation(vo);
}

void OnContinuedBtnClick()
{
  continueObject.SetActive(false);
  // The button is hidden first, so a second press during the sweep is not possible.
  StartCoroutine("OnCleanCards");
}

/// <summary>
/// Parameterless overload for Invoke; it does nothing if no single-card reward was stored.
/// </summary>
void ShowAnimation()
{
	if (tempGachaVO != null) {
		ShowAnimation(tempGachaVO);
	}
}

void ShowAnimation(UserGachaVO vo)
{
	// Type 1 builds a throwaway level-1 weapon record with the count from value; type 2 uses the
	// player's owned weapon; type 3 shows a follower.
	if (vo.type == 1)
	{
		UserWeaponVO weaponVO = new UserWeaponVO();
		weaponVO.item_id = vo.target_id;
		weaponVO.item_level = 1;
    weaponVO.item_count = (int)vo.value;
		GUIController.Instance.OnPopupAnimationOpen(weaponVO, UIPopupAnimationView.TitleType.ItemGetNoInfo);
	}
	else if (vo.type == 2)
	{
		UserWeaponVO weaponVO = Global.UserData.GetUserWeaponById(vo.target_id);
		GUIController.Instance.OnPopupAnimationOpen(weaponVO, UIPopupAnimationView.TitleType.ItemGet);
		
		int iType = weaponVO.Item.iType;
		int iRarity = weaponVO.Item.Rarity;
    // Share key combines type and rarity: iType 3 with Rarity 5 gives 3*1000+5, the string "3005".
    ShareVO share = GameConfig.GetShareByTypeAndValue(4, (iType * 1000 + iRarity).ToString());
    if (share != null)
    {
      GUIController.Instance.OnShareOpen(share, null, false, share.Content.Replace("%name%", weaponVO.Item.Name));
    }
	}
	else if (vo.type == 3)
	{
		UserWeaponVO weaponVO = new UserWeaponVO();
		weaponVO.item_id = vo.target_id;
		
		// Follower results reuse the weapon popup, with the name taken from the job's follower
		// character and a fixed rarity of 6.
		weaponVO.Item.Name = GameConfig.GetCharacterById(GameConfig.GetJobById(vo.target_id).FollowerId).Name;
		weaponVO.Item.Rarity = 6;
		
    // A follower that already has a plus level gets the MemberPlus title instead of MemberGet.
    UserFollowerVO followerVO = Global.UserData.GetFollowerByJob(vo.target_id);
		// 这里比较特殊 是少女扭蛋 所以加号数要特殊处理
    if (followerVO != null && followerVO.plus_level > 0){
			GUIController.Instance.OnPopupAnimationOpen(weaponVO, UIPopupAnimationView.TitleType.MemberPlus);
    }else {
			GUIController.Instance.OnPopupAnimationOpen(weaponVO, UIPopupAnimationView.TitleType.MemberGet);
		}
    ShareVO share = GameConfig.GetShareByTypeAndValue(5, vo.target_id.ToString());
    if (share != null)
    {
      GUIController.Instance.OnShareOpen(share, null, true, string.Empty);
    }
	}
}

public void OnCardTap(int index)
{
	// Out-of-range indexes are ignored; a valid tap is forwarded as the card's own button click.
	if (index >= 0 && cardList.Count > index) {
		cardList[index].OnButtonClick();
	}
}

public void PlaySFX(string name, float delay = 0)
{
  AudioController.Instance.AddSound(name, delay);
}

// 卡牌移动VO----------------------------------
class MoveCardVO
{
  public int index;
  public UIGachaChild card;
  public Vector3 newPos;
  public float moveTime;
}

}
