/*
 * Builds hidden item tiles for the ids in the stage's three chest lists, then reveals them one at
 * a time into a four-column grid. Each chest keeps two independent cursors. chestNRewardCount
 * moves when ShowRewardByIndex reveals a tile; preNCount moves when CheckRewardByIndex looks ahead
 * and only pauses for new items. rewardObjects holds revealed tiles in reveal order. InitWeapons
 * destroys those tiles before rebuilding, so Open can run again.
 */
using UnityEngine;

public class UIBattleOverWeaponContent : UIElement
{
	//*** 建構填入 ***//
	public GameObject contentObject;
	//*** 建構填入 ***//

	private GameObject[] rewardObjects;
	private GameObject[] chest1Objects;
	private GameObject[] chest2Objects;
	private GameObject[] chest3Objects;
	
	private int chest1RewardCount;
	private int chest2RewardCount;
	private int chest3RewardCount;

	private int pre1Count;
	private int pre2Count;
	private int pre3Count;
	
	private int rewardCount;

	void Awake()
	{
		Init();
	}

	public override void Init()
	{
		base.Init();
	}

	public override void Open()
	{
		InitWeapons ();
	}

	public void InitWeapons()
	{
		if(rewardObjects != null && rewardObjects.Length > 0){
			for(int i = rewardObjects.Length -1; i >= 0; i--){
				Destroy(rewardObjects[i]);
			}
		}

		// Every cursor starts over, so each chest reveals from its first tile.
		chest1RewardCount = chest2RewardCount = chest3RewardCount = 0;
		pre1Count = pre2Count = pre3Count = 0;
		rewardCount = 0;

		chest1Objects = new GameObject[Global.CurrentStageInfo.chest1Items.Length];
		for( int i = 0; i < Global.CurrentStageInfo.chest1Items.Length; i++ ){
			GameObject obj = CreateGameObject("UI/UIUserBattleWeapon");
			obj.transform.parent = contentObject.transform;
			obj.transform.localScale = Vector3.one;
			
			UIUserBattleWeapon uvo = obj.GetComponent<UIUserBattleWeapon>();
			uvo.vo = GameConfig.GetItemById(Global.CurrentStageInfo.chest1Items[i]);
			uvo.UpdateData();
			obj.SetActive(false);
			
			chest1Objects[i] = obj;
		}

		chest2Objects = new GameObject[Global.CurrentStageInfo.chest2Items.Length];
		for( int i = 0; i < Global.CurrentStageInfo.chest2Items.Length; i++ ){
			GameObject obj = CreateGameObject("UI/UIUserBattleWeapon");
			obj.transform.parent = contentObject.transform;
			obj.transform.localScale = Vector3.one;
			
			UIUserBattleWeapon uvo = obj.GetComponent<UIUserBattleWeapon>();
			uvo.vo = GameConfig.GetItemById(Global.CurrentStageInfo.chest2Items[i]);
			uvo.UpdateData();
			obj.SetActive(false);
			
			chest2Objects[i] = obj;
		}

		chest3Objects = new GameObject[Global.CurrentStageInfo.chest3Items.Length];
		for( int i = 0; i < Global.CurrentStageInfo.chest3Items.Length; i++ ){
			GameObject obj = CreateGameObject("UI/UIUserBattleWeapon");
			obj.transform.parent = contentObject.transform;
			obj.transform.localScale = Vector3.one;
			
			UIUserBattleWeapon uvo = obj.GetComponent<UIUserBattleWeapon>();
			uvo.vo = GameConfig.GetItemById(Global.CurrentStageInfo.chest3Items[i]);
			if(uvo.vo == null){
				Debug.Log ("Null: "+Global.CurrentStageInfo.chest3Items[i]);
			}
			uvo.UpdateData();
			obj.SetActive(false);

			chest3Objects[i] = obj;
		}

		// Sized to the total tile count, so every tile can be revealed once; ShowReward ignores
		// calls beyond it.
		rewardObjects = new GameObject[chest1Objects.Length + chest2Objects.Length + chest3Objects.Length];
	}

	void ShowReward( GameObject obj )
	{
		if(rewardCount < rewardObjects.Length){
			rewardObjects[rewardCount] = obj;
			
			obj.SetActive(true);
			// Grid position from the reveal order: for example, reveal 5 lands in column 1, row 1,
			// at x -70, y -140.
			obj.transform.localPosition = new Vector3(-210+(rewardCount%4)*140,-(rewardCount/4)*140,0);
			
			obj.transform.localScale = Vector3.one*0.1f;
			
			TweenScale.Begin(obj, 0.2f, Vector3.one);
			
			// At the start of each row (reveal 0, 4, 8, ...) the content moves up one row and the
			// clip range moves down by the same amount, keeping the newest row in view. For
			// example, reveal 4 gives y 140 and clip y -140.
			if( rewardCount % 4 == 0 ){
				SetLocalY(contentObject, (rewardCount/4)*140);

				UIPanel panel = contentObject.GetComponent<UIPanel>();
				panel.clipRange = new Vector4(0,-(rewardCount/4)*140, panel.clipRange.z, panel.clipRange.w);
			}
			
			rewardCount++;
			
			UIUserBattleWeapon uvo = obj.GetComponent<UIUserBattleWeapon>();
			
			// A new item pauses the sequence and opens the item-get popup. It also offers a share
			// entry when one is configured for the key itype*1000+rarity; for example, itype 2
			// with rarity 4 gives "2004".
			if(uvo.IsNew()){
				SendEvent("pause_animation");
				
				UserWeaponVO vo = new UserWeaponVO();
				vo.item_id = uvo.vo.Id;
				vo.item_count = 1;
				GUIController.Instance.OnPopupAnimationOpen(vo, UIPopupAnimationView.TitleType.ItemGet);
				
				int itype = vo.Item.iType;
				int rarity = vo.Item.Rarity;
				ShareVO share = GameConfig.GetShareByTypeAndValue(3,(itype*1000+rarity).ToString());
				if(share != null){
					GUIController.Instance.OnShareOpen(share, null, false, share.Content.Replace("%name%", vo.Item.Name));
				}
			}
		}
	}

	/// <summary>
	/// Index 1 to 3 picks the chest; any other value does nothing. Calling past a chest's tile
	/// count throws IndexOutOfRangeException.
	/// </summary>
	public void ShowRewardByIndex( int index )
	{
		switch(index){
			case 1:
				ShowReward(chest1Objects[chest1RewardCount]);
				chest1RewardCount++;
				break;
			case 2:
				ShowReward(chest2Objects[chest2RewardCount]);
				chest2RewardCount++;
				break;
			case 3:
				ShowReward(chest3Objects[chest3RewardCount]);
				chest3RewardCount++;
				break;
		}
	}

	/// <summary>
	/// Look-ahead on its own cursor, so it can run ahead of ShowRewardByIndex without changing what
	/// gets revealed.
	/// </summary>
	public void CheckRewardByIndex( int index )
	{
		UIUserBattleWeapon uvo = null;

		switch(index){
			case 1:
				uvo = chest1Objects[pre1Count].GetComponent<UIUserBattleWeapon>();
				pre1Count++;
				break;
			case 2:
				uvo = chest2Objects[pre2Count].GetComponent<UIUserBattleWeapon>();
				pre2Count++;
				break;
			case 3:
				uvo = chest3Objects[pre3Count].GetComponent<UIUserBattleWeapon>();
				pre3Count++;
				break;
		}
		
		if(uvo != null && uvo.IsNew()){
			SendEvent("pause_animation");
		}
	}
}
