/*
 * Displays one formation slot's head sprite, level and selection outline, and redraws whenever a
 * data object is assigned. Awake resolves the child parts and records the outline's starting local
 * position as its shown spot. Hiding moves the outline 50000 units up in world space.
 */
using UnityEngine;

/// <summary>
/// GUI交互面板：Slot交互对象-负责图形的交互、显示；有更新接口
/// </summary>
public class MercSlotItem : GUIBaseScrollItem
{
    //素材：头像、外面、等级
    private UISprite _headImage;
    private Transform _selectMark;
    private UILabel _labelLv;

    //Show与Hide的位置
    private Vector3 _showSelectPos;
    private Vector3 _hideSelectPos;

    //为空时。。存储VO!!
    private UserMercenaryVO _mercVO;

    void Awake()
    {
        Init();
    }
    
    /// <summary>
    /// 空闲头像
    /// </summary>
    public void SetEmptySlot()
    {
        // PanelDarkBack and "Lv ---" give the slot its empty look; the stored data object is not
        // cleared here.
        _headImage.spriteName = "PanelDarkBack";
        _labelLv.text = "Lv ---";
    }

    /// <summary>
    /// 初始图标：
    /// </summary>
    /// <param name="name">Name.</param>
    public void SetHeadImage(string name)
    {
        if (_headImage != null)
        {
            _headImage.spriteName = name;
        }
    }

    /// <summary>
    /// Sets the level. 
    /// </summary>
    /// <param name="level">Level.</param>
    public void SetLevel(int level)
    {
        if (_labelLv != null)
        {
            _labelLv.text = "Lv " + level;
        }
        else
        {
            Debug.Log("Can't Find LevelLabel in " + gameObject.name);
        }
    }

    public void ShowSelected()
    {
        _selectMark.localPosition = _showSelectPos;
    }

    public void HideSelected()
    {
        if (_selectMark != null)
        {
            _selectMark.position = _hideSelectPos;
        }
    }

    public UserMercenaryVO MercVO
    {
        get {
            return _mercVO;
        }

        set {
            _mercVO = value;
            // Assigning null switches the slot to its empty look, which ChangeSlots relies on when
            // a swap leaves one side empty.
            if (_mercVO != null)
            {
                UpdateVO();
            }
            else
            {
                SetEmptySlot();
            }

        }
    }

    #region 私有函数

    void Init()
    {
        BindAssets();
    }

    void BindAssets()
    {
        //合理起见，应该类似于Combox机制WIDGET，给出提供接口==设置数据
        _headImage = gameObject.transform.FindChild("HeadImage").GetComponent<UISprite>();

        //FindChild------代价比较大
        _selectMark = gameObject.transform.FindChild("OutLine");

        _labelLv = gameObject.transform.FindChild("LabelLv").GetComponent<UILabel>();

        
        //技巧性：初始状态记录Width却Height，动态调用
        if (_selectMark != null)
        {
            _showSelectPos = _selectMark.localPosition;

            //头像很抽风，根据头像显示大小进行调整...
            _hideSelectPos = new Vector3(_selectMark.position.x, _selectMark.position.y + 50000, _selectMark.position.z);

        }
        else
        {
            Debug.Log(">>>Can't Find Select Mark");
        }
        
    }

    //根据VO，更新状态，对于当前MercSetting界面，主要为Head
    private void UpdateVO()
    {
        // A data object with Id 4 and Level 12 shows the sprite "job4" and the text "Lv: 12".
        string name = "job" + _mercVO.Id;
        _headImage.spriteName = name;
        _labelLv.text = "Lv: " + _mercVO.Level;
    }
    #endregion
   

}
