/*
 * Edits the battle item chosen in the stage editor. Show subscribes to EditorEventManager. A
 * "select_item_object" event whose GameObject has a BattleItem makes that object the target, fills
 * the inputs from its CfgItemVO and gives it to the move pad. While a target is set, Update copies
 * the object's position and the scale input back into that CfgItemVO every frame, so moves made
 * with the pad are saved without a submit. The buttons fire editor events to close, copy, change
 * or delete, or they open the RankLevelingPanel.
 */
using UnityEngine;

using Knight;
using Constant;

namespace Knight.StageEditor
{
	public class ItemSettingPanel : GUIBasePanel
	{
		public UIInput inputId;
		public UIInput inputScale;
		public UIInput inputTileX;
		public UIInput inputTileY;
		public UILabel labelTitle;
		
		public GameObject ButtonId;
		public GameObject ButtonClose;
		public GameObject ButtonCopy;
		public GameObject ButtonChange;
		public GameObject ButtonDelete;
		public GameObject ButtonRankLeveling;
		
		public GameObject TileSettingGroup;
		
		public RankLevelingPanel rankPanel;
		
		public EditorMovePad movePad;

		private GameObject targetObject;
		private BattleItem selectItem;
		
		enum MoveDirection
		{
			Up, Down, Left, Right
		}
		
		private float _moveInc = 0.1f;
		private void Awake(){
			InitPanel();
		}
		
		// Update is called once per frame
		private void Update()
		{
			if(targetObject != null){
				UpdateItemInfo(targetObject);
			}
		}
		
		public override void  Show()
		{
			base.Show ();
			gameObject.transform.localPosition = Vector3.zero;
			
			// Removing the handler before adding it stops repeated Show calls from subscribing
			// OnEvent twice, which would handle each selection twice.
			EditorEventManager.OnEvent -= OnEvent;
			EditorEventManager.OnEvent += OnEvent;
			rankPanel.Hide();
		}
		
		public override void Hide ()
		{
			rankPanel.Hide();
			base.Hide ();
		}
		
		private void InitPanel(){
			InitAssets();
		}
		
		//---- UI 
		private void InitAssets(){
			
			BindButtonEvent(ButtonClose, "OnButtonClick");
			BindButtonEvent(ButtonDelete, "OnButtonClick");
			BindButtonEvent(ButtonChange, "OnButtonClick");
			BindButtonEvent(ButtonCopy, "OnButtonClick");
			BindButtonEvent(ButtonRankLeveling, "OnButtonClick");
			
			inputScale.onSubmit = OnInputScaleSubmit;
			inputTileX.onSubmit = OnInputTileXSubmit;
			inputTileY.onSubmit = OnInputTileYSubmit;
		}
		
		/// <summary>
		/// Buttons are told apart by reference. ButtonChange and ButtonDelete do nothing, and leave
		/// the panel open, while no target is set.
		/// </summary>
		private void OnButtonClick(GameObject target){
			if(target == ButtonClose){
				Hide();
				EditorEventManager.FireEvent("show_ui", "EditorMenuPanel");
			}else if(target == ButtonCopy){
				Hide();
				EditorEventManager.FireEvent("duplicate_selected_object");
			}else if(target == ButtonChange){
				if(targetObject != null){
					EditorEventManager.FireEvent("add_item", targetObject);
					Hide();
				}
			}else if(target == ButtonDelete){
				if(targetObject != null){
					EditorEventManager.FireEvent("delete_item", targetObject);
					Hide();
				}
			}else if(target == ButtonRankLeveling){
				ShowRankLeveling();
			}
			else if (target == ButtonId){
				ShowRankLeveling();
			}
		}

		/// <summary>
		/// Only objects with a BattleItem are accepted. For any other object the target is cleared,
		/// so Update stops writing, and selectItem holds the null result.
		/// </summary>
		private void OnTargetSet(GameObject target){
			selectItem = target.GetComponent<BattleItem>();
			if(selectItem != null){
				targetObject = target;
				movePad.targetObject = target;
				InitTargetInfo();
			}else{
				targetObject = null;
				Debug.Log("Not select a Item");
			}
		}
		
		private void OnEvent(string type, object data){
			if(type == "select_item_object"){
				OnTargetSet((GameObject)data);
			}
		}

		//--- private 
		private void InitTargetInfo(){
			CfgItemVO cfgItemVO = selectItem.cfgItemVO;

			inputId.text = cfgItemVO.ItemId.ToString();
			inputScale.text = cfgItemVO.Scale.ToString("F2");
			// Ids 305, 306 and 307 show the tile group with only the X input visible. Every other
			// id hides the group.
			switch(cfgItemVO.ItemId)
			{
			case 305:
			case 306:
			case 307:
				inputTileX.gameObject.SetActive(true);
				inputTileY.gameObject.SetActive(false);
				inputTileX.text = cfgItemVO.TileX.ToString();
				TileSettingGroup.SetActive(true);
				break;
			default:
				TileSettingGroup.SetActive(false);
				break;
			}
			
		}

		private void OnInputScaleSubmit(string value){
			// The text is rewritten with two decimals, so "1.5" becomes "1.50". Update reads this
			// text back as the scale every frame.
			float sv = float.Parse(value);
			inputScale.text = sv.ToString("F2");
			SetTargetScale(sv);
		}
		
		private void OnInputTileXSubmit(string value){
			int tx = int.Parse(value);
			// Values below 1 are raised to 1, so "0" or "-3" becomes 1, before the value is stored
			// in the CfgItemVO and applied to the tile image.
			if(tx < 1){
				tx = 1;
			}
			selectItem.cfgItemVO.TileX = tx;
			inputTileX.text = tx.ToString();
			SetTargetDimensionX(tx);
		}
		
		private void OnInputTileYSubmit(string value){
			int ty = int.Parse(value);
			if(ty < 1){
				ty = 1;
			}
			selectItem.cfgItemVO.TileY = ty;

			inputTileY.text = ty.ToString();
			SetTargetDimensionY(ty);
		}
		
		//-------- 
		private void SetTargetScale(float scale){
			if(targetObject != null){
				targetObject.transform.localScale = Vector3.one * scale;
			}
		}
		
		/// <summary>
		/// Acts only when the item's module is an ITileImage_TK2D. With no item, no module or
		/// another module type, it only logs.
		/// </summary>
		private void SetTargetDimentisons(int tx, int ty){
			if(selectItem != null && selectItem.itemModule != null){
				var itemModule = selectItem.itemModule as ITileImage_TK2D;
				if(itemModule != null){
					itemModule.SetDimensions(tx, ty);
				}else{
					Debug.Log("Can't Find TileImage: " + selectItem.itemModule);
				}
				
			}else{
				Debug.Log("selectItem: " + selectItem);
			}
		}
		
		private void SetTargetDimensionX(int tx){
			Debug.Log("Set Target DimensionX: " + tx);
			SetTargetDimentisons(tx, 1);
		}
		
		private void SetTargetDimensionY(int ty){
			SetTargetDimentisons(1, ty);
		}
		
		//-----------
		private void UpdateItemInfo(GameObject target){
			BattleItem item = target.GetComponent<BattleItem>();
			CfgItemVO cfgItemVO = item.cfgItemVO;
			
			if(cfgItemVO != null){
				// Each coordinate is rounded to two decimals by formatting it and parsing it back,
				// so 3.14159 becomes "3.14" and then 3.14.
				cfgItemVO.PosX = double.Parse(target.transform.localPosition.x.ToString("F2"));
				cfgItemVO.PosY = double.Parse(target.transform.localPosition.y.ToString("F2"));
				cfgItemVO.PosZ = double.Parse(target.transform.localPosition.z.ToString("F2"));

				//---- Scale ----
				float scale = 1;
				// The TryParse result is not checked. If the text does not parse, scale is left at
				// 0, not 1, and that 0 is written to the config and to the transform.
				float.TryParse(inputScale.text, out scale);

				cfgItemVO.Scale = double.Parse(scale.ToString("F2"));
				float fscale = float.Parse(scale.ToString());
				target.transform.localScale = new Vector3(fscale, fscale, fscale);
			}
		}
		
		//--- rank ----
		private void ShowRankLeveling(){
			// The rank panel is shared, so its type, id, current list and callback are all set
			// again before each Show.
			rankPanel.targetType = RankLevelingPanel.Type.Item;
			rankPanel.targetId = selectItem.cfgItemVO.ItemId;
			rankPanel.rankLevelList = selectItem.cfgItemVO.GetRankLevelList();
			rankPanel.onSubmitData = OnGetRankLeveling;
			rankPanel.Show();
		}
		
		/// <summary>
		/// The rank panel's OK button calls this with one value per rank input. The list replaces
		/// the item's stored list.
		/// </summary>
		private void OnGetRankLeveling(System.Collections.Generic.List<int> rankLeveling){
			Debug.Log("Set Rank Level: " + rankLeveling.ToArray());
			selectItem.cfgItemVO.SetRankLevelList(rankLeveling);
		}
	}
}
