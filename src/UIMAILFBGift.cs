/*
 * Shows a Facebook gift in a mail: the sender's name and picture, and a localized sentence naming
 * the gift. UpdateData builds an FBFriend from the friend found by uid, or an empty one if none is
 * found. Outside the Windows editor, a missing picture is requested from FacebookCore, and the
 * callback stores and shows it. giftType 1, 2 or 3 picks the item text; other values keep the
 * previous giftTypeStr.
 */
using UnityEngine;


public class UIMAILFBGift : UIElement {
	public int uid;
	public int giftType;
	
	public UITexture image;
	public UILabel nameLab;
	public UILabel contentLab;
	
	private FBFriend friend;
	
	private string giftTypeStr;
	
	void Awake() {
		Init();
	}
	
	public override void UpdateData() {
		base.UpdateData();

        FriendVO friendVO = Global.UserData.GetFriendByUid(uid);
        if (friendVO != null) {
            friend = new FBFriend(friendVO.user_info.facebook_id, friendVO.user_info.facebook_name, friendVO);
        } else {
            friend = new FBFriend();
        }

		if (friend.picture == null) {
			GetImage();
		} else {
			image.mainTexture = friend.picture;
		}
		
		nameLab.text = friend.name;
		
		switch (giftType) {
		case 1:
			giftTypeStr = L("inEnergy");
			break;
		case 2:
			giftTypeStr = L("inFriendTicket");
			break;
		case 3:
			giftTypeStr = L("in2000Coin");
			break;
		}
		
		contentLab.text = L("inMainFBGiftContent").Replace("%item%", giftTypeStr);
	}
	
	protected void GetImage() {
		if (Application.platform != RuntimePlatform.WindowsEditor) {
			FacebookCore.Instance.FriendPicture(friend.fbid, GetImageCallBack);
		}
	}
	
	protected void GetImageCallBack (FBResult result) {
        if (!string.IsNullOrEmpty(result.Error)) {
            Debug.Log("Error Response:\n" + result.Error);
        } else {
			friend.picture = result.Texture;
			image.mainTexture = friend.picture;
		}
    }
}
