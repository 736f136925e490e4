/*
 * Displays one system message as text, with a picture and a tap button shown only once the
 * message's texture exists. With a picture, the text moves to y 36. A tap opens the events page in
 * the in-app web view on iOS and Android, and through Application.OpenURL elsewhere.
 */
using UnityEngine;

public class UINewsChild : UIElement
{
	public SystemMessageVO vo;
	public UILabel textLab;
	public GameObject picObject;
	public GameObject btnObject;
	
	void Awake()
	{
		Init();
	}
	
	public override void Init()
	{
		base.Init();
		
		AddButtonMessage(btnObject, "OnImageTap");
	}
	
	public override void UpdateData()
	{
		base.UpdateData();
		textLab.text = vo.Content;
		// UINewsView calls UpdateData again after a texture downloads, and this branch then
		// reveals the picture.
		if(vo.PicTex != null){
			picObject.SetActive(true);
			picObject.transform.renderer.material.SetTexture("_MainTex", vo.PicTex);
			SetLocalY(textLab.gameObject, 36);
			btnObject.SetActive(true);
		}else{
			picObject.SetActive(false);
			btnObject.SetActive(false);
		}
	}
	
	private void OnImageTap()
	{
		string url = "http://www.game-events.example/knight/events.php";
		if(Application.platform == RuntimePlatform.IPhonePlayer ||
			Application.platform == RuntimePlatform.Android){
			WebViewController.Instance.Load(url);
		}else{
			Application.OpenURL(url);
		}
	}
}
