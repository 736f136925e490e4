/*
 * Character-pick portrait keyed by cid. A tap passes cid to callback and, if callbackWithShowBack
 * is set, also shows the back object before calling it.
 */
using UnityEngine;

// 选择主将时候用x
public class UIUserImage : UIElement {
	
	public UILabel levelLab;
	public UISprite roleSprite;
	public GameObject backObject;
	
	public int cid;						// 角色ID
	public int level;
	
	public GUIController.BtnCallBack callback;								// 点击回掉
	public GUIController.BtnCallBack callbackWithShowBack;		// 点击回掉来显示说明所用	
	
  void Awake()
  {
    Init();
  }

  public override void Init() {
    base.Init();

		if (backObject != null)
		{
			backObject.SetActive(false);
		}
  	AddButtonMessage(gameObject, "OnTap");
  }
  
  public override void UpdateData() {
    base.UpdateData();

    // A level of 0 or below is shown as "--".
    levelLab.text = level > 0?level.ToString():"--";
    roleSprite.spriteName = cid.ToString();
  }
  
  private void OnTap()
  {
    if (callback != null)
    {
      // Both callbacks can fire on one tap, the plain one first.
      callback(cid);
    }
    
    if (callbackWithShowBack != null)
    {
    	SetBackActive(true);
      callbackWithShowBack(cid);
    }
  }
  
  public void SetBackActive(bool active)
  {
  	if (backObject != null)
  	{
    	backObject.SetActive(active);
    }
  }
}
