/*
 * Popup for choosing how many copies of one material item (vo) to spend on evolving a target item
 * (targetVO). Open totals the points and coins already committed by the other upgradeList entries,
 * derives the largest count still useful, and sets up the slider. UpdateData turns the slider
 * position into chooseCount and refreshes the point and coin totals. OK moves the popup out;
 * Closed passes chooseCount to onOK only when OK was tapped, then destroys the popup.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class UIStuffInfoView : UIContainer 
{
	public delegate void OnOkTapDelegate(int count);
		
	public OnOkTapDelegate onOK;
	
	public GameObject okObject;
	public UISprite iconSprite;
	public UILabel nameLab;
	public UILabel ptProvidedLab;
	public UILabel coinCostLab;
	
	public UILabel iconChooseCountLab;
	public UILabel iconTotalCountLab;
	public UILabel chooseCountLab;
	public UILabel totalPTLab;
	public UILabel totalCoinLab;
	
	public UILabel doubleLab;
	
	public UISlider countSlider;
	public UISlider expSlider;
	
	public GameObject addtionObject;
	public GameObject reductionObject;
	
	public List<APIVO.UpgradeItemChild> upgradeList;
	
	public UserWeaponVO vo;
	public UserWeaponVO targetVO;
	
	public GameObject sourceObject;
	public int chooseCount;
	
	int totalCount;
	int maxNeedCount = 0;
	int totalPT;
	int totalPrice;
	int initOtherPT;
	int initOtherPrice;
	
	bool isOKTap;
	
	void Awake()
	{
		Init();
	}
	
	public override void Init()
	{
		base.Init();
		AddButtonMessage(okObject,"OnOKTap");
		AddButtonMessage(addtionObject,"OnAddStuffCount");
		AddButtonMessage(reductionObject,"OnReductionStuffCount");
	}
	
	public override void Open()
	{
		base.Open();
		
		UFactory.BindItemAtlas(iconSprite,vo.Item);
		nameLab.text = vo.Item.Name;
		
		// Get Init Other PT and Price
		initOtherPT = targetVO.item_point;
		initOtherPrice = 0;
		// Each other entry adds SelfPoint × cost_count, doubled when it is the target's own item,
		// plus the adjusted coin cost × cost_count; SelfPoint 10 with 3 copies of the target item
		// adds 60 points.
		foreach(APIVO.UpgradeItemChild upgradeItem in upgradeList)
		{
			if(upgradeItem.item_id != vo.item_id)
			{
			    if(upgradeItem.item_id == targetVO.item_id)
			    {
			        initOtherPT += Global.UserData.GetUserWeaponById(upgradeItem.item_id).Item.SelfPoint * 2 * upgradeItem.cost_count;
			    }
			    else
			    {
				    initOtherPT += Global.UserData.GetUserWeaponById(upgradeItem.item_id).Item.SelfPoint * upgradeItem.cost_count;
			    }
				
				initOtherPrice += Global.matketEvent.evolveValue.GetValue(targetVO.current_evolve_cost) * upgradeItem.cost_count;
			}
		}
		
		// Get Max Need Count
		if(targetVO.current_evolve_pt <= initOtherPT)
		{
			chooseCount = 0;
			maxNeedCount = 0;
		}
		else
		{
			int needPoint = targetVO.current_evolve_pt - initOtherPT;
			int providePoint = vo.Item.SelfPoint;
			if(vo.item_id == targetVO.item_id) providePoint *= 2;
			
			// This rounds up: 25 points needed at 10 per copy gives 2 remainder 5, so the cap is
			// 3.
			if(needPoint % providePoint == 0) maxNeedCount = needPoint / providePoint;
			else maxNeedCount = needPoint / providePoint + 1;
			
			if(chooseCount > maxNeedCount) chooseCount = maxNeedCount;
		}
		
		if(vo.item_id == targetVO.item_id)
		{
			doubleLab.gameObject.SetActive(true);
			ptProvidedLab.text = "+" + (vo.Item.SelfPoint * 2).ToString() + "pt";
		}
		else
		{
			doubleLab.gameObject.SetActive(false);
			ptProvidedLab.text = "+" + (vo.Item.SelfPoint).ToString() + "pt";
		}
		
		coinCostLab.text = Global.matketEvent.evolveValue.GetValue(targetVO.current_evolve_cost).ToString();
		// One copy is held back from the choice, so 4 owned allows up to 3.
		totalCount = vo.item_count - 1;
		iconTotalCountLab.text = totalCount.ToString();
		
		// item_count steps give one slider stop for each count from 0 to totalCount.
		countSlider.numberOfSteps = vo.item_count;
		countSlider.sliderValue = totalCount > 0 ? (float)chooseCount / (float)totalCount : 0f;
		
		if(targetVO.item_point > 0)
		{
			expSlider.transform.FindChild("Foreground2").gameObject.SetActive(true);
			// The bar width scales 646 by the target's existing share of points: 50 of 200 gives
			// 161.5.
			expSlider.transform.FindChild("Foreground2").localScale = new Vector3(646f * targetVO.item_point / targetVO.current_evolve_pt,24,1); 
		}else
		{
			expSlider.transform.FindChild("Foreground2").gameObject.SetActive(false);
		}
		
		UpdateData();
		
		MoveIn();
		
		
		
	}
	
	public override void UpdateData()
	{
		base.UpdateData();
		
		// The slider fraction is scaled to a count with Convert.ToInt32, which rounds halves to
		// even, then capped. The slider is snapped back to that count: totalCount 3 at 0.7 gives
		// 2.1, which becomes 2.
		chooseCount = Convert.ToInt32(totalCount * countSlider.sliderValue);
		if(chooseCount > maxNeedCount) chooseCount = maxNeedCount;
		
		chooseCountLab.text = chooseCount.ToString();
		iconChooseCountLab.text = chooseCount.ToString();
		
		countSlider.sliderValue = totalCount > 0 ? (float)chooseCount / (float)totalCount : 0f;
		
		totalPT = 0;
		totalPrice = 0;
		if(vo.item_id == targetVO.item_id)
		{
		    totalPT = 2 * chooseCount * vo.Item.SelfPoint;
		}
		else
		{
		    totalPT = chooseCount * vo.Item.SelfPoint;
		}
		totalPrice = Global.matketEvent.evolveValue.GetValue(targetVO.current_evolve_cost) * chooseCount;
		
		totalCoinLab.text = (totalPrice + initOtherPrice).ToString();
		
		// Points beyond the requirement display as "need/need" with a full bar.
		if(initOtherPT + totalPT > targetVO.current_evolve_pt)
		{
			totalPTLab.text = targetVO.current_evolve_pt.ToString() + "/" + targetVO.current_evolve_pt.ToString();
			expSlider.sliderValue = 1;
		}
		else
		{
			totalPTLab.text = (initOtherPT + totalPT).ToString() + "/" + targetVO.current_evolve_pt.ToString();
			expSlider.sliderValue =(float)(initOtherPT + totalPT) / (float)targetVO.current_evolve_pt;
		}
	}

	public override void Closed()
	{
		base.Closed();
		
		if(isOKTap)
		{
			if(onOK != null) onOK(chooseCount);
		}
		
		Destroy(gameObject);
	}
	
	protected override void OnMoveInFinish(UITweener tweener)
	{
		base.OnMoveInFinish(tweener);
		if(Global.UserData.tutorial > 7)
		{
			TutorialController.Instance.OnDo("tutorial_evolve_stuff_info_open");
		}
	}
	
	void OnSliderChange()
	{
		UpdateData();
	}
	
	/// <summary>
	/// Steps the slider by one count, staying within both the copies on hand and the useful
	/// maximum, then recomputes.
	/// </summary>
	void OnAddStuffCount()
	{
		if(chooseCount < totalCount && chooseCount < maxNeedCount)
		{
			countSlider.sliderValue = (float)(chooseCount + 1) / (float)totalCount;
			UpdateData();
		}
	}
	
	void OnReductionStuffCount()
	{
		if(chooseCount > 0)
		{
			countSlider.sliderValue = (float)(chooseCount - 1) / (float)totalCount;
			UpdateData();
		}
	}

	/// <summary>
	/// isOKTap marks the popup as confirmed, since Closed reports the count only then.
	/// </summary>
	public void OnOKTap()
	{
		isOKTap = true;
		MoveOut();
	}
}
