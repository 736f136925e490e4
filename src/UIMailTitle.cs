/*
 * Tab header with a badge counting the new messages of its type. Init finds the "Count" child and
 * hides it, and UpdateData shows the badge with the count only when the count is above zero.
 */
using UnityEngine;


public class UIMailTitle : UIElement {
	public string type;
	
	private GameObject countObject;
	
	void Awake() {
		Init();
	}
	
	public override void Init() {
		base.Init();
		
		countObject = transform.FindChild("Count").gameObject;
		countObject.SetActive(false);
	}
	
	public override void UpdateData() {
		base.UpdateData();
		
		int count = Global.UserData.GetMessageByTypeAndNewCount(type);
		if (countObject != null) {
			if (count > 0) {
				countObject.SetActive(true);
				countObject.GetComponentInChildren<UILabel>().text = count.ToString();
			} else {
				countObject.SetActive(false);
			}
		}
	}
}
