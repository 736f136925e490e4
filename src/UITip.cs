/*
 * Centered tip: Open grows the body from 1% to full size over 0.2 s, and three seconds after that
 * tween finishes it auto-closes by shrinking back. The button toggles between closing while open
 * and reopening otherwise.
 */
using UnityEngine;

// 居中显示的提示
public class UITip : UIElement {
	
	public string tipStr;
  
  public GameObject mainObject;
  public GameObject bodyObject;
  
  public GameObject buttonObject;
  public UILabel infoLab;
  
  private bool isOpen = false;
  
	void Awake()
	{
		Init ();
	}
	
	public override void Init( ){
		base.Init();
		
    AddButtonMessage(buttonObject, "OnTap");
	}
  
  public override void UpdateData() {
    base.UpdateData();
    
    infoLab.text = tipStr;
    // Shrinks the body to 1% so the next Open grows it from near zero.
    bodyObject.transform.localScale = Vector3.one * 0.01f;
  }
	
	public override void Open()
	{
		base.Open();
    
    TweenScale ts = TweenScale.Begin(bodyObject, 0.2f, Vector3.one);
    ts.onFinished = new UITweener.OnFinished(OnOpen);
	}
	
  private void OnOpen(UITweener tweener)
  {
    Destroy(tweener);
    // isOpen turns true only after the grow tween finishes and turns false only after the shrink
    // tween finishes.
    isOpen = true;
    Invoke("AutoClose", 3.0f);
  }
  
	public void OnCloseTap() 
	{
    // Cancels a pending auto close, so a manual close does not start a second shrink.
    CancelInvoke("AutoClose");
    
    TweenScale ts = TweenScale.Begin(bodyObject, 0.2f, Vector3.one * 0.01f);
    ts.onFinished = new UITweener.OnFinished(OnClosed);
	}
  
  private void OnClosed(UITweener tweener)
  {
    Destroy(tweener);
    
    isOpen = false;
  }
  
  private void AutoClose()
  {
    OnCloseTap();
  }
  
  private void OnTap()
  {
    if (isOpen)
    {
      OnCloseTap();
    }
    else 
    {
      Open();
    }
  }
}
