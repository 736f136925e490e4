/*
 * Settings-style menu with seven buttons. They open the news view, the collection, audio and
 * change-device views, and help; delete the account after a confirmation; or reload the game. The
 * collection, audio and change-device views are added to the game root only while their field is
 * null, so repeated taps do not stack copies. Deleting the account shows a loading overlay until
 * the server answers. On success the game reloads; on failure the server's message is shown.
 */
using UnityEngine;

public class UIOtherView : UIContainer
{
	public GameObject item1Object;
	public GameObject item2Object;
	public GameObject item3Object;
	public GameObject item4Object;
	public GameObject item5Object;
	public GameObject item6Object;
	public GameObject item7Object;
	
	private GameObject collectionObject;
	private GameObject audioObject;
	private GameObject changeDeviceObject;
	private GameObject deleteObject;
	
	void Awake()
	{
		Init();
	}
	
	public override void Init()
	{
		AddTitle(L("TitleOther"));
		AddBackground();
		base.Init();
		
		AddButtonMessage(item1Object,"OnItem1Tap");
		AddButtonMessage(item2Object,"OnItem2Tap");
		AddButtonMessage(item3Object,"OnItem3Tap");
		AddButtonMessage(item4Object,"OnItem4Tap");
		AddButtonMessage(item5Object,"OnItem5Tap");
		AddButtonMessage(item6Object,"OnItem6Tap");
		AddButtonMessage(item7Object,"OnItem7Tap");
	}
	
	public override void Open()
	{
		base.Open ();
		MoveIn();
	}
	
	public override void Closed()
	{
		base.Closed ();
		GUIController.Instance.OnOtherClose();
	}
	
	private void OnItem1Tap()
	{
		GUIController.Instance.OnNewsOpen();
	}
	
	private void OnItem2Tap()
	{
		// The field keeps the created view, so a second tap does nothing while it is set.
		if(collectionObject == null){
			collectionObject = UIGameRoot.Add("UI/UICollection");
			UICollectionView _view = collectionObject.GetComponent<UICollectionView>();
			_view.Open();
		}
	}
	
	private void OnItem3Tap()
	{
		if(audioObject == null){
			audioObject = UIGameRoot.Add("UI/UIAudio");
			UIAudioView _view = audioObject.GetComponent<UIAudioView>();
			_view.Open();
		}
	}
	
	private void OnItem4Tap()
	{
		GUIController.Instance.OnHelpOpen();
	}
	
	private void OnItem5Tap()
	{
		if(changeDeviceObject == null){
			changeDeviceObject = UIGameRoot.Add("UI/UIChangeDevice");
			UIChangeDevice _view = changeDeviceObject.GetComponent<UIChangeDevice>();
			_view.Open();
		}
	}
	
	private void OnItem6Tap()
	{
		Confirm(L("confirmDeleteAccount"), OnDelete);	
	}
	
	private void OnItem7Tap()
	{
		GameController.Instance.Reload(null);
	}
	
	/// <summary>
	/// Called by Confirm when the player accepts; true is returned to Confirm.
	/// </summary>
	private bool OnDelete(object obj)
	{
		GameAPI.DeleteAccount(OnDelete_Complete);
		GUIController.Instance.OnLoadingOpen();
		return true;
	}
	
	private void OnDelete_Complete(APIInfo info)
	{
		GUIController.Instance.OnLoadingClose();
		// On success the whole game reloads through GameController, the same call the seventh
		// button makes.
		if(info.code == 0){
			GameController.Instance.Reload(null);
		}else{
			Alert(info.msg);
		}
	}
}
