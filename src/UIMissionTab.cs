/*
 * A clickable category tab that swaps its background sprite with its selected state and reports
 * its id through onTabClicked when clicked.
 */
using UnityEngine;

public class UIMissionTab : UIElement {
	
	private const string BG_ENABEL = "MailCateEnable";
	private const string BG_DISABLE = "MailCateDisable";
	
	
	/// <summary>
	/// Starts true, but the sprite only changes once Selected is assigned.
	/// </summary>
	private bool selected = true;
	public int id;
	public UISprite bgImage;
	public UILabel label;
	public UIButtonMessage btn;
	public Transform TF;


	public delegate void OnTabClickedHandler(int id);
	public OnTabClickedHandler onTabClicked;
	
	#region base method
	public bool Selected {
		get {
			return selected;
		}
		set {
			selected = value;
			if(selected){
				bgImage.spriteName = BG_ENABEL;
			}else{
				bgImage.spriteName =BG_DISABLE ;
			}
		}
	}
	
	public bool Active {
		get {
			return this.gameObject.activeSelf;
		}
		set {
			this.gameObject.SetActive(value);
		}
	}

	/// <summary>
	/// Wires btn to OnClicked by message name and fills the public TF field with this transform.
	/// </summary>
	public override void Init ()
	{
		btn.target = this.gameObject;
		btn.functionName = "OnClicked";


		TF = transform;
	}
	
	public string labelText {
		get {
			return label.text;
		}
		set {
			label.text = value;
		}
	}
	
	void OnClicked() {
		if (onTabClicked != null) {
			onTabClicked(id);
		}
	}
	
	#endregion
}
