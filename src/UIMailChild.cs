/*
 * One row in the mail list, showing time, sender, title with %name% filled in, type icon and
 * new-mail marker. The whole row acts as a button. When onTap is set, a tap clears is_new, hides
 * the marker and passes vo to it. For msg_type 7 while logged into Facebook, the sender's picture
 * comes from the FBFriend, or is fetched and stored on it through GetImage.
 */
using UnityEngine;


public class UIMailChild : UIElement {
	public GUIController.BtnCallBack onTap;
	
	public UILabel timeLab;
	public UILabel nameLab;
	public UILabel titleLab;
	public UISprite iconSprite;
	public GameObject newObject;
	
	public GameObject imageObject;
	
	public MessageVO vo;
	
	private FBFriend fbFriend;
	
	void Awake() {
		Init();
	}
	
	public override void Init() {
		base.Init();		
		
		// The picture stays hidden until a Facebook picture is available for the row.
		imageObject.SetActive(false);
		
		AddButtonMessage(gameObject, "OnTap");
	}
	
	public override void UpdateData() {
		base.UpdateData();
		
		timeLab.text = vo.msg_time;
		nameLab.text = vo.user_info.name;
		if (vo.msg_type == 3) {
			// msg_type 3 draws the sender's name in red, matching UIMailInfo.
			nameLab.color = Color.red;
		}
		titleLab.text = vo.inbox.Title;
        titleLab.text = titleLab.text.Replace("%name%", vo.user_info.name);
		
		UFactory.BindMessageIconSprite(iconSprite, vo);
        iconSprite.MakePixelPerfect();
		
		if (vo.is_new) {
			newObject.SetActive(true);
		} else {
			newObject.SetActive(false);
		}
		
		if (vo.msg_type == 7 && FacebookCore.Instance.isLogin) {
			FriendVO fVO = Global.UserData.GetFriendByUid(vo.user_info.uid);
			
			// Only friends with a positive facebook_id are looked up in FacebookCore.
			if (fVO != null && fVO.user_info.facebook_id > 0) {
				fbFriend = FacebookCore.Instance.GetFBFriendByFid(fVO.user_info.facebook_id);
				
				if (fbFriend != null) {
					if (fbFriend.picture != null) {
						imageObject.SetActive(true);
						imageObject.transform.renderer.material.SetTexture("_MainTex", fbFriend.picture);
					} else {
						GetImage();
					}
				}
			}
		}
	}
	
	protected void GetImage() {
		// Picture requests are skipped in the Windows editor, so the image stays hidden there.
		if (Application.platform != RuntimePlatform.WindowsEditor) {
			FacebookCore.Instance.FriendPicture(fbFriend.fbid, GetImageCallBack);
		}
	}
	
	protected void GetImageCallBack (FBResult result) {
        if (!string.IsNullOrEmpty(result.Error)) {
            Debug.Log("Error Response:\n" + result.Error);
        } else {
			imageObject.SetActive(true);
			
			// Storing the texture on the FBFriend lets a later UpdateData with the same object use
			// it without another request.
			fbFriend.picture = result.Texture;
			imageObject.transform.renderer.material.SetTexture("_MainTex", fbFriend.picture);
		}
    }
	
	void OnTap() {
		if (onTap != null) {
			if (vo.is_new) {
				vo.is_new = false;
			}
			
			newObject.SetActive(false);
			onTap(vo);
		}
	}
}
