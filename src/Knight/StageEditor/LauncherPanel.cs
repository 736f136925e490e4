/*
 * Tunes the battle launcher owned by BattleController.Instance. Each Show refills the six inputs
 * from the launcher's current values. Each input's submit writes its parsed number straight back
 * to the matching launcher field. Close hides the panel and asks EditorEventManager to show the
 * editor menu.
 */
using UnityEngine;

using Knight;

namespace Knight.StageEditor
{
	public class LauncherPanel : GUIBasePanel
	{
		public UIInput inputPower;
		public UIInput inputOffsetAngle;

		public UIInput inputXPowerLimit;
		public UIInput inputYPowerLimit;
		public UIInput inputXPowerRate;
		public UIInput inputYPowerRate;

		/// <summary>
		/// The button is bound and matched by GameObject name, so the close button in the scene
		/// must have exactly this name.
		/// </summary>
		public const string ButtonCloseName = "CloseButton";

		public override void Show (){		
			gameObject.transform.localPosition = Vector3.zero;
			InitLancherSettings();
			base.Show ();
		}
		
		private void Awake() {
			BindAssets();
		}
		
		private void BindAssets(){
			
			BindButtonEvent(ButtonCloseName, "OnButtonClick");
			
			inputPower.onSubmit = OnPowerSubmit;
			inputOffsetAngle.onSubmit = OnAngleSubmit;

			inputXPowerLimit.onSubmit = OnXPowerLimitSubmit;
			inputYPowerLimit.onSubmit = OnYPowerLimitSubmit;
			inputXPowerRate.onSubmit = OnXPowerRateSubmit;
			inputYPowerRate.onSubmit = OnYPowerRateSubmit;
		}
		
		/// <summary>
		/// The switch can match on btn.name because ButtonCloseName is a const. Any other name
		/// falls to default and does nothing.
		/// </summary>
		private void OnButtonClick(GameObject btn){
			switch(btn.name)
			{
				
			case ButtonCloseName:
				Hide();
				EditorEventManager.FireEvent("show_ui", "EditorMenuPanel");
				break;
				
			default:
				break;
				
			}
		}
		
		private void InitLancherSettings(){
			inputPower.text = BattleController.Instance.launcher.powerValue.ToString();
			inputOffsetAngle.text = BattleController.Instance.launcher.deltaAngle.ToString();
			inputXPowerLimit.text = BattleController.Instance.launcher.powerXMax.ToString();
			inputYPowerLimit.text = BattleController.Instance.launcher.powerYMax.ToString();
			inputXPowerRate.text = BattleController.Instance.launcher.pxRate.ToString();
			inputYPowerRate.text = BattleController.Instance.launcher.pyRate.ToString();
		}
		
		private void OnEvent(string type, object data){
		}
		
		//-- Input Power , Angle
		private void OnPowerSubmit(string input){
			// Text that does not parse as a float leaves the launcher value unchanged. The five
			// handlers below follow the same rule.
			float val = 0;
			if(float.TryParse(input, out val)){
				BattleController.Instance.launcher.powerValue = val;
			}
		}
		
		private void OnAngleSubmit(string input){
			float val = 0;
			if(float.TryParse(input, out val)){
				BattleController.Instance.launcher.deltaAngle = val;
			}
		}
		
		private void OnXPowerLimitSubmit(string input){
			float val = 0;
			if(float.TryParse(input, out val)){
				BattleController.Instance.launcher.powerXMax = val;
			}
		}
		
		private void OnYPowerLimitSubmit(string input){
			float val = 0;
			if(float.TryParse(input, out val)){
				BattleController.Instance.launcher.powerYMax = val;
			}
		}
		
		private void OnXPowerRateSubmit(string input){
			float val = 0;
			if(float.TryParse(input, out val)){
				BattleController.Instance.launcher.pxRate = val;
			}
		}
		
		private void OnYPowerRateSubmit(string input){
			float val = 0;
			if(float.TryParse(input, out val)){
				BattleController.Instance.launcher.pyRate = val;
			}
		}
	}
}
