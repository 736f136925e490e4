/*
 * Follower card. UpdateData fills the name, stats, level and portrait from vo, or shows
 * placeholders when not_get is set; the in-use marker appears only when useInUseState is on. It
 * refreshes itself on follower_upgrade events whose follower id matches. StartLight starts an
 * alpha pulse on the light object that runs until EndLight.
 */
using UnityEngine;

// 伙伴，在这里注册onFollowerUpdate
public class UIUserFollower : UIElement {
	
public GUIController.BtnCallBack callback;
public bool useInUseState = false;
public UserFollowerVO vo;
public UILabel nameLab;
public UILabel apLab;
public UILabel hpLab;
public UILabel levelLab;
public UISprite roleSprite;
public GameObject roleBaseObject;
public GameObject lightObject;
public GameObject inUseObject;

  void Awake()
  {
    Init();
  }

  public override void Init() {
    base.Init();
    RegistEvents();
    
    AddButtonMessage(gameObject, "OnTap");
  }
  
  // 点击副将方法
  private void OnTap()
  {
    if (callback != null)
    {
      callback(gameObject);
    }
  }
	
	public override void UpdateData() {
    base.UpdateData();
    
    if (vo.not_get) {
      nameLab.text = "--";
      apLab.text = "???";
      hpLab.text = "???";
      levelLab.text = "?";
      
      roleSprite.gameObject.SetActive(false);
      
      if (lightObject != null)
      {
        lightObject.SetActive(false);
      }
    }else {
      // The plus level is appended only when it is above zero, e.g. plus_level 2 gives the name
      // followed by "+2".
      nameLab.text = vo.Character.Name + (vo.plus_level > 0?"+"+vo.plus_level.ToString():string.Empty);
      apLab.text = vo.ap_total.ToString();
      hpLab.text = vo.hp_total.ToString();
      levelLab.text = vo.follower_level.ToString();
      
      roleSprite.gameObject.SetActive(true);
      // The portrait sprite is named by the follower id.
      roleSprite.spriteName = vo.follower_id.ToString();
      
      if (lightObject != null)
      {
        lightObject.SetActive(false);
      }
    }
			
		// 场内外用UI指示
		if (useInUseState)
		{
			// The marker shows only when is_used is exactly 1.
			inUseObject.SetActive(vo.is_used == 1?true:false);
		}
		else 
		{
			inUseObject.SetActive(false);
		}
  }
  
  // 开始强化动画
  public void StartLight()
  {
    if (lightObject != null)
    {
      lightObject.SetActive(true);
      // Passes null because LightBegin also serves as a tween callback that ignores its argument.
      LightBegin(null);
    }
  }
  
  public void EndLight()
  {
    if (lightObject != null)
    {
      // Snaps alpha back to 1 at once, then removes the tween component so the LightBegin/LightEnd
      // chain does not continue.
      TweenAlpha.Begin(lightObject, 0, 1);
      Destroy(lightObject.GetComponent<TweenAlpha>());
      lightObject.SetActive(false);
    }
  }
  
  private void LightBegin(UITweener tweener)
  {
    if (lightObject != null)
    {
      // Each half lasts one second: fade to 0.2 here, back to 1 in LightEnd, and each half's
      // finish starts the other.
      TweenAlpha ta = TweenAlpha.Begin(lightObject, 1, 0.2f);
      ta.onFinished = new UITweener.OnFinished(LightEnd);
    }
  }
  
  private void LightEnd(UITweener tweener)
  {
    if (lightObject != null)
    {
      TweenAlpha ta = TweenAlpha.Begin(lightObject, 1, 1f);
      ta.onFinished = new UITweener.OnFinished(LightBegin);
    }
  }
  
  #region event handle
  private void RegistEvents() {
    AddListener("follower_upgrade", _OnFollowerUpgrade);
  }
  
  private void _OnFollowerUpgrade(System.Object obj) {
    // The event payload is cast to UserFollowerVO; events for other followers are ignored.
    UserFollowerVO fVO = (UserFollowerVO)obj;
    if (fVO.follower_id == vo.follower_id)
    {
      vo = fVO;
      UpdateData();
    }
  }
  #endregion
}
