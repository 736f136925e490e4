/*
 * Popup for choosing how many copies of one owned item to sell. UpdateData fills the name, unit
 * price and icon from vo and positions the slider from chooseCount. Moving the slider recomputes
 * chooseCount and the running total. OK passes vo and the count to onSell and closes, and closing
 * destroys the popup.
 */
using System;
using UnityEngine;

public class UISellItemPop : UIContainer
{
    public delegate void OnSellItem(UserWeaponVO vo, int count);

    public OnSellItem onSell;

    public GameObject okObject;
    public UILabel nameLab;
    public UILabel priceLab;
    public UILabel totalLab;

    public UILabel iconCountLab;
    public UILabel chooseLab;

    public UISprite iconSprite;

    public UISlider slider;

    public UserWeaponVO vo;

    /// <summary>
    /// Price already selected for other items; the shown total adds this item's count times its
    /// sold price.
    /// </summary>
    public int totalPrice;

    public int chooseCount;

    void Awake()
    {
        Init();
    }
    
    public override void Init()
    {
        base.Init();
        AddButtonMessage(okObject, "OnOkTap");
    }

    public override void Open()
    {
        base.Open();
        UpdateData();
        MoveIn();
    }

    public override void Closed()
    {
        base.Closed();
        Destroy(gameObject);
    }

    public override void UpdateData()
    {
        base.UpdateData();
        nameLab.text = vo.Item.Name;
        priceLab.text = vo.Item.SoldPrice.ToString();

        totalLab.text = totalPrice.ToString();

        // The maximum shown is item_count - 1, so one copy stays unsold.
        iconCountLab.text = chooseCount.ToString()+"/"+(vo.item_count-1).ToString();
        chooseLab.text = chooseCount.ToString();

        UFactory.BindItemAtlas(iconSprite, vo.Item);

        // With item_count of 1 the slider stays at zero; slider steps equal item_count so each step
        // is one copy, e.g. 5 owned gives steps 0..4.
        slider.sliderValue = vo.item_count > 1 ? (float)chooseCount/(float)(vo.item_count - 1) : 0f;
        slider.numberOfSteps = vo.item_count;
    }

    void OnOkTap()
    {
        if (onSell != null)
        {
            onSell(vo, chooseCount);
            MoveOut();
        }
    }

    void OnSliderChange()
    {
        // Maps the slider's 0..1 value onto 0..item_count-1 with rounding. For example, 4 owned
        // and a value of 0.66 gives 0.66 × 3 = 1.98, which rounds to 2.
        int index = Convert.ToInt32(slider.sliderValue * (vo.item_count - 1));
        chooseCount = index;
        iconCountLab.text = index.ToString() + "/" + (vo.item_count - 1).ToString();
        chooseLab.text = index.ToString();
        // For example, totalPrice 100, index 2 and a sold price of 30 show 160.
        totalLab.text = (totalPrice + index * vo.Item.SoldPrice).ToString();
    }
}
