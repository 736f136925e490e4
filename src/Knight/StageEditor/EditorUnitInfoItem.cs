/*
 * Shows a title and info text taken from an EditorUnitListItemVO and reports its stored index
 * through onSelectItem when its select button is clicked. InitItem must run first, because it
 * stores the index and points the button's UIButtonMessage at OnSelectButtonClick.
 */
using UnityEngine;



namespace Knight.StageEditor
{
	public class EditorUnitInfoItem : GUIBaseAsset
	{
		public UILabel titleLabel;
		public UILabel infoLabel;
		public UIButton selectButton;
		
		public int index;
		public Vector3 modelInitPos = new Vector3(100, -180, -50);
		public Vector3 itemInitPos = new Vector3(100, -180, -120);
		public float modelInitScale = 40f;

		public delegate void OnSelectItemDelegate(int index);

		public OnSelectItemDelegate onSelectItem;

		public EditorUnitInfoItem ()
		{
		}

		public void InitItem (EditorUnitListItemVO vo)
		{
			index = vo.index;
			titleLabel.text = vo.title;
			infoLabel.text = vo.info;

			UIButtonMessage btnMsg = selectButton.GetComponent<UIButtonMessage>();
			btnMsg.target = gameObject;
			btnMsg.functionName = "OnSelectButtonClick";
		}

		public void OnSelectButtonClick (GameObject obj)
		{
			if(onSelectItem != null){
				onSelectItem.Invoke(index);
			}
			
		}
	}
}
