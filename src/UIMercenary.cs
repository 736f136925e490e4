/*
 * On Start, finds the MercSettingPanel under Anchor and, only when it is found, calls the hero
 * refresh and then the mercenary refresh.
 */
using UnityEngine;



/// <summary>
/// GUI交互: 佣兵设置面板部件
/// </summary>
public class UIMercenary : UBehaviour {

    private MercSettingPanel _mercSettingPanel;

    void Start () {
       
        Init();
	}
	
	// Update is called once per frame
	void Update () {
	
	}

    #region 外部接口

    //加载并保存角色数据
    public void RefreshUserMercData()
    {

    }

    //加载并存储角色信息
    public void RefreshUserHeroData()
    { 
    
    }

    #endregion
    
    //-------------初始化++

    void Init()
    {
        //绑定父面板：从Merc获取
        _mercSettingPanel = gameObject.transform.FindChild("Anchor/MercSettingPanel").GetComponent<MercSettingPanel>();

        if (_mercSettingPanel != null)
        {
            RefreshUserHeroData();
            RefreshUserMercData();
        }
    }
}
