/*
 * Shows one mercenary's stats in a scroll item and refreshes whenever a data object is assigned.
 * Awake resolves the head sprite and four labels first. Setting MercVO after that writes AP, HP,
 * level, the member tag and the head sprite from the assigned data.
 */
using UnityEngine;

/// <summary>
/// GUI交互面板：佣兵信息填充
/// 为了实现的方便，直接继承了ItemTemplate，限制拖拽等操作
/// </summary>
public class MercInfoItem : GUIBaseScrollItem
{
    //Base VO
    private UserMercenaryVO _mercVO;

    //相关Sprite 
    private UISprite _headImage;
    private UILabel _labelAp;
    private UILabel _labelHp;
    private UILabel _labelLv;
    private UILabel _labelMember;

    //位置存代：显示与隐藏位置..
    private Vector3 _mflagShowPos;



    
    void Awake()
    {
        Init();
    }

	void Update () {
	
	}


    public UserMercenaryVO MercVO
    {
        get {

            Debug.Log(">>>>>>>>>>> MercInfo[" + gameObject.GetInstanceID()  + "] Get VO: " + _mercVO);
            return _mercVO;
        }

        set {
            _mercVO = value;
            
            Debug.Log(">>>>>>>>>>> MercInfo[" + gameObject.GetInstanceID()  + "] Set VO: " + _mercVO);
            // A null assignment only stores the null and leaves the previous labels as they were.
            if (_mercVO != null)
            {
                //已经实例化，更新组件信息.初始化时不调用
                UpdateInfo();
            }
        }

    }

    #region 用于界面调整与显示
    //外部接产更新数据
    public void UpdateInfo()
    {
        // Callers must set MercVO first, because this reads it without a null check. The AP label
        // shows LocationIndex, so a mercenary in slot 3 displays "AP: 3"; HP is always shown as 0.
        int apVal = _mercVO.LocationIndex;//AP 表示位置
        int hpVal = 0;

        _labelAp.text = "AP: " + apVal;
        _labelHp.text = "HP: " + hpVal;
        _labelLv.text = "LV: " + _mercVO.Level;

        //Mflag，位置状态
        if (_mercVO.LocationIndex > 0)
        {
            SetMemberTag(true);
        }
        else
        {
            SetMemberTag(false);
        }

        //ID-Image 
        SetHeadImage(_mercVO.Id);
    }

    void Init()
    {
        BindAssets();
    }


    private void BindAssets()
    {
        _headImage = GetChildAsset("HeadImage").GetComponent<UISprite>();
        _labelAp = GetChildAsset("LabelAp").GetComponent<UILabel>();
        _labelHp = GetChildAsset("LabelHp").GetComponent<UILabel>();
        _labelLv = GetChildAsset("LabelLv").GetComponent<UILabel>();

        _labelMember = GetChildAsset("LabelMember").GetComponent<UILabel>();

        //记录初始化时，标志的位置
        Vector3 localPos =  _labelMember.gameObject.transform.position;
        _mflagShowPos = new Vector3(localPos.x, localPos.y, localPos.x);
    }

    private void SetMemberTag(bool flag)
    {
        if (flag == true)
        {
            _labelMember.enabled = true;
        }
        else
        {
            _labelMember.enabled = false;
        }
    }

    /// <summary>
    /// Sets the head image. 更新UI
    /// </summary>
    /// <param name="id"> 静态数据对应ID </param>
    private void SetHeadImage(int id)
    {
        // Id 5 selects the sprite named "job5".
        _headImage.spriteName = "job" + id;
    }

    #endregion


    #region 回掉函数填充

    /// <summary>
    /// Item初始化时的回调.
    /// </summary>
    protected override void OnInitItem()
    {
    }
    #endregion
}
