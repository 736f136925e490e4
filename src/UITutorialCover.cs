/*
 * Tutorial overlay closed by a tap. On close it reports its index to the tutorial controller as
 * tutorial_cover_close and destroys itself.
 */
using UnityEngine;

// 新手教程罩子，点击之后解除检测
public class UITutorialCover : UIContainer
{
	public int index;		// 指针
	public string description;		// 解释文本
	
	void Awake()
	{
		Init ();
	}
	
	public override void Init( ){
		base.Init();
    
    // Only the first direct child that has a Light child gets a flicker; the loop stops there.
    for (int i = 0, len = transform.childCount; i < len; i++)
    {
      Transform child = transform.GetChild(i);
      Transform lightTrans = child.FindChild("Light");
      if (lightTrans != null)
      {
        lightTrans.gameObject.AddComponent<UISpriteFlicker>();
        break;
      }
    }
	}
	
  public override void OnCloseTap()
  {
    Closed();
  }
  
	public override void Open()
	{
		base.Open();
	}
	
	public override void Closed()
	{
		base.Closed();
		
		TutorialController.Instance.OnDo("tutorial_cover_close", index);
		
		Destroy(gameObject);
	}
}
