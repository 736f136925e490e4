/*
 * Places the hero start point and the left and right bind points in the stage editor. Show turns
 * off the launcher, subscribes to EditorEventManager and asks for the hero point. Each position
 * button saves the current point and shows another. A "select_start_pos_object" event starts a
 * coroutine that copies that object's coordinates into the X and Y inputs every 0.2 seconds.
 * Submitting either input moves the object. Submit or close stops the polling, saves, hides the
 * panel and returns to the editor menu.
 */
using System.Collections;

using UnityEngine;

namespace Knight.StageEditor
{
	//--- 关卡编辑 专用
	public class StartPosPanel : GUIBasePanel
	{
		public UILabel titleLabel;
		public UIInput inputX;
		public UIInput inputY;
		public EditorMovePad movePad;

		private GameObject _posObj;

		public const string ButtonHeroPosName = "ButtonPos1";
		public const string ButtonBindPosLName = "ButtonPos2";
		public const string ButtonBindPosRName = "ButtonPos3";
		public const string ButtonSubmitName = "ButtonSubmit";
		public const string ButtonCloseName = "CloseButton";

		public override void Show (){
			BattleController.Instance.launcher.Active = false;
			
			titleLabel.text = "Start Pos Setting";
			
			gameObject.transform.localPosition = Vector3.zero;
			
			// Unsubscribing first stops repeated Show calls from adding OnEvent more than once.
			EditorEventManager.OnEvent -= OnEvent;
			EditorEventManager.OnEvent += OnEvent;
			
			base.Show ();
			
			EditorEventManager.FireEvent("show_start_pos", StartPoint.Type.Hero);
		}

		/// <summary>
		/// Turns the launcher back on after Show turned it off, and detaches the move pad.
		/// </summary>
		public override void Hide ()
		{
			movePad.targetObject = null;
			BattleController.Instance.launcher.Active = true;
			base.Hide ();
		}
		
		private void Awake() {
			BindAssets();
		}
		
		
		//---- UI Event
		private void BindAssets(){
			
			BindButtonEvent(ButtonHeroPosName, "OnButtonClick");
			BindButtonEvent(ButtonBindPosLName, "OnButtonClick");
			BindButtonEvent(ButtonBindPosRName, "OnButtonClick");
			BindButtonEvent(ButtonSubmitName, "OnButtonClick");
			BindButtonEvent(ButtonCloseName, "OnButtonClick");
			
			inputX.onSubmit += OnPinputPosSubmit;
			inputY.onSubmit += OnPinputPosSubmit;
		}
		
		private void OnButtonClick(GameObject btn){
			
			switch(btn.name)
			{
			case ButtonHeroPosName:
				titleLabel.text = "Set Hero Pos";
				EditorEventManager.FireEvent("save_start_pos");
				EditorEventManager.FireEvent("show_start_pos", StartPoint.Type.Hero);
				break;
				
			case ButtonBindPosLName:
				titleLabel.text = "Set BindPos Left: ";
				EditorEventManager.FireEvent("save_start_pos");
				EditorEventManager.FireEvent("show_start_pos", StartPoint.Type.BindL);
				break;
				
			case ButtonBindPosRName:
				titleLabel.text = "Set BindPos Right: ";
				EditorEventManager.FireEvent("save_start_pos");
				EditorEventManager.FireEvent("show_start_pos", StartPoint.Type.BindR);
				break;
				
			case ButtonSubmitName:
			case ButtonCloseName:
				_posObj = null;
				StopCoroutine("updatePosInfo");
				
				Hide();
				EditorEventManager.FireEvent("save_start_pos");
				EditorEventManager.FireEvent("show_ui", "EditorMenuPanel");
				break;
			}
			
			// After every button, close included, the move pad is pointed at StageEditorMain's
			// current start point if one exists.
			GameObject obj = StageEditorMain.Instance.curStartPonit;
			if(obj != null){
				movePad.targetObject = obj;
			}
		}
		
		//------
		private void OnEvent(string type, object data){
			
			if(type == "select_start_pos_object"){
				_posObj = data as GameObject;
				
				StartCoroutine("updatePosInfo");
			}
		}
		
		private void OnPinputPosSubmit(string inputString){

			// z is always kept. An X or Y text that does not parse sets that coordinate to 0,
			// because TryParse overwrites the value read here.
			float x = _posObj.transform.position.x;
			float y = _posObj.transform.position.y;
			float z = _posObj.transform.position.z;

			float.TryParse(inputX.text, out x);
			float.TryParse(inputY.text, out y);
			
			_posObj.transform.position = new Vector3(x, y, z);
		}
		
		//---
		private IEnumerator updatePosInfo(){
			while(_posObj != null){
				
				// An input that has focus is not overwritten, so the polled value does not replace
				// what the user is typing.
				if(!inputX.selected){
					inputX.text = _posObj.transform.position.x.ToString("F2");
				}
				
				if(!inputY.selected){			
					inputY.text = _posObj.transform.position.y.ToString("F2");
				}
				
				yield return new WaitForSeconds(0.2f);
			}
			
			// The loop ends once _posObj becomes null, for example after submit or close.
			StopCoroutine("updatePosInfo");
		}
	}
}
