/*
 * Popup for entering one level per rank for a monster or an item. A caller sets targetType,
 * targetId, rankLevelList and onSubmitData, then calls Show, which copies the list into the
 * inputs. Submitting an input shows that rank's info. The two generate buttons fill the inputs
 * from a formula. OK rebuilds the list from every input and passes it to onSubmitData.
 */
using System;
using System.Collections.Generic;

using UnityEngine;


namespace Knight.StageEditor
{
	public class RankLevelingPanel : GUIBasePanel
	{
		
		
		public enum Type
		{
			Monster,
			Item
		}
		
		public List<UIInput> rankLevelInputList;		
		public GameObject buttonOK;
		public GameObject buttonGenerate1;
		public GameObject buttonGenerate2;
		
		public UILabel labelInfo;
		
		public List<int> rankLevelList;
		public int targetId = 0;
		
		public delegate void OnSubmitDataDelegate(List<int> rankLevelList);
		
		public OnSubmitDataDelegate onSubmitData;
		
		public RankLevelingPanel.Type targetType = Type.Monster;
		
		public override void Show ()
		{
			base.Show ();
			transform.localPosition = Vector3.zero;
			InitRankLevels();
		}
		
		void Awake ()
		{
			Init();
		}
		
		void Init(){
			BindAssets();
		}
		
		void BindAssets(){
			BindButtonEvent(buttonOK, "OnButtonClick");
			BindButtonEvent(buttonGenerate1, "OnButtonClick");
			BindButtonEvent(buttonGenerate2, "OnButtonClick");
			for(int i = 0, l = rankLevelInputList.Count; i < l; ++i){
				rankLevelInputList[i].onSubmit = OnInputSubmit;
			}
		}
		
		void OnButtonClick (GameObject button)
		{
			if(button == buttonOK){
				RefreshRankLevelList();
				if(onSubmitData != null){
					onSubmitData(rankLevelList);
				}
				
				Hide();
			}else if(button == buttonGenerate1){
				FillRankLevelByRank(0);
			}else if(button == buttonGenerate2){
				FillRankLevelByRank(5);
			}
		}

		void OnInputSubmit(string arg){
			
			UIInput input = UIInput.current;
			// The rank index is read from the input's object name after the underscore, so an
			// input named "Rank_3" maps to index 3. Input names must follow this pattern for the
			// parse to work.
			string[] nameString = input.name.Split("_"[0]);
			int index = int.Parse(nameString[1]);
			
			int inputValue = 1;
			// A level that does not parse becomes 0, because TryParse resets the out value.
			int.TryParse(arg, out inputValue);
			
			ShowLevelingInfo(index, inputValue);
			// rankLevelList must already hold an entry at this index, as the caller set it before
			// Show.
			rankLevelList[index] = inputValue;
		}
		
		private void ShowLevelingInfo(int rankId, int level){
			string SPACE = "\n";
			
			int ap, hp;
			string info;
			if(targetType == Type.Monster)
			{
				MonsterLevelVO monsterLevel = GameConfig.GetMonsterLevelByLevel(targetId, level);
				ap = monsterLevel.AP;
				hp = monsterLevel.HP;
				
				info = "Monster Info" + SPACE + SPACE;
				info += "Rank: " + (rankId + 1) + SPACE;
				info += "Level: " + level + SPACE;
				info += "AP: " + ap + SPACE;
				info += "HP: " + hp + SPACE;
				
				labelInfo.text = info;
			}
			else if (targetType == Type.Item)
			{
				info = "Item Info" + SPACE + SPACE;
				info += "Rank: " + (rankId + 1) + SPACE;
				info += "Level: " + level + SPACE;
				
				labelInfo.text = info;
			}
		}
		
		private void InitRankLevels(){
			for(int i = 0, l = rankLevelInputList.Count; i < l; ++i){
				var input = rankLevelInputList[i];
				// Inputs past the end of rankLevelList show "1", so a short or empty list still
				// fills every field.
				if(i < rankLevelList.Count){
					input.text = rankLevelList[i].ToString();
				}else{
					input.text = "1";
				}
			}
		}
		
		private void RefreshRankLevelList(){
			var i = 0;
			var l = rankLevelInputList.Count;
			// A new list is built rather than editing the caller's list. It has one entry per
			// input, with 0 for any text that does not parse.
			rankLevelList = new List<int>();
			for(; i < l; ++i){
				int value = 1;
				int.TryParse(rankLevelInputList[i].text, out value);
				rankLevelList.Add(value);
			}
		}
		
		/// <summary>
		/// Takes the level in the input at headIndex (0 or 5 from the generate buttons) and asks
		/// UFactory for a rank list for the current area. It writes that list into consecutive
		/// inputs starting at headIndex.
		/// </summary>
		private void FillRankLevelByRank(int headIndex){
			var input = rankLevelInputList[headIndex];
			int inputValue = 1;
			int.TryParse(input.text, out inputValue);
			
			var curAreaId = BattleController.Instance.stageVO.AreaId;
			var rankList = UFactory.GetUnitRankLevelListByFormula(curAreaId, inputValue);
			var idx = 0;
			for(; idx < rankList.Count; idx++){
				input = rankLevelInputList[headIndex + idx];
				if(input != null){
					input.text = rankList[idx].ToString();
				}
			}
		}
		
	}
}
