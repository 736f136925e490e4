/*
 * Settings screen with two toggles, main music and sound effects, stored as 0 or 1 in the user's
 * local data. Each tap flips the value, redraws both buttons and sends an event, and closing saves
 * the data and destroys the screen.
 */
using UnityEngine;

/// <summary>
/// Audio view.
/// 声音设置界面
/// </summary>
public class UIAudioView : UIContainer
{
	public GameObject mainObject;
	public GameObject soundObject;
	
	public UISprite mainSprite;
	public UISprite soundSprite;
	
	public UILabel mainLab;
	public UILabel soundLab;

	private void Awake()
	{
		Init();
	}
	
	public override void Init()
	{
		AddTitle(L("TitleAudio"));
		AddBackground();
		
		base.Init();
		
		AddButtonMessage(mainObject, "OnTapMain");
		AddButtonMessage(soundObject, "OnTapSound");
	}
	
	public override void Open()
	{
		base.Open();
		UpdateData();
		MoveIn();
	}
	
	public override void Closed()
	{
		base.Closed();
		GameAPI.SaveLocalData();
		// The object is destroyed on close, so a new instance is needed to show the screen again.
		Destroy(gameObject);
	}
	
	public override void UpdateData()
	{
		base.UpdateData();
		
		// Only the value 1 counts as on; any other value shows the off state.
		if(Global.UserData.local_data.openMainMusic == 1)
		{
			mainSprite.spriteName = "AudioOpen";
			mainLab.text = "ON";
		}
		else
		{
			mainSprite.spriteName = "AudioClose";
			mainLab.text = "OFF";
		}
		
		if(Global.UserData.local_data.openSoundEffect == 1)
		{
			soundSprite.spriteName = "SoundOpen";
			soundLab.text = "ON";
		}
		else
		{
			soundSprite.spriteName = "SoundClose";
			soundLab.text = "OFF";
		}
	}
	
	private void OnTapMain()
	{
		// Abs(x - 1) flips 1 to 0 and 0 to 1.
		Global.UserData.local_data.openMainMusic = Mathf.Abs(Global.UserData.local_data.openMainMusic - 1);
		UpdateData();
		
		SendEvent("set_music", Global.UserData.local_data.openMainMusic  == 1 ? true : false);
	}
	
	private void OnTapSound()
	{
		Global.UserData.local_data.openSoundEffect = Mathf.Abs(Global.UserData.local_data.openSoundEffect - 1);
		UpdateData();
		
		SendEvent("set_sound", Global.UserData.local_data.openSoundEffect == 1 ? true : false);
	}
	
}
