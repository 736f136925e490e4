/*
 * Shows the player's end-of-battle stats and the experience bars of three equipped items (weapon,
 * accessory, guardian), and animates the bars as experience is granted. UpdateData must run first.
 * It reads Global.CurrentStageInfo.tempData, seeds every pre_exp from the current values and draws
 * all three bars without animation. After that, Check*Exp only advances the pre_exp forecast and
 * raises "pause_animation" when a bar or the hero level is about to fill. Add*Exp applies the gain
 * to item_exp and hero exp, then schedules a delayed redraw that also settles any hero level-up.
 * Hero stats live in tempData, so changes made here are seen by the rest of the result flow.
 */
using UnityEngine;

public class UIBattleOverUserInfo : UIElement
{
	//*** 建構填入 ***//
	public UILabel nickNameLab;
	public UILabel nameLab;
	public UILabel apLab;
	public UILabel hpLab;
	public UILabel levelLab;
	public UILabel expLab;
	public UISlider expSlider;
	public UISprite roleSprite;
	public GameObject weaponObject;
	public GameObject acceObject;
	public GameObject princessObject;
	//*** 建構填入 ***//

	//*** 建構填入 weapon 屬性 ***//
	public UISprite weaponSprite;
	public UILabel weaponNumberLab;
	public UILabel weaponTotalLab;
	public UISlider weaponSlider;
	public UISprite weaponMaxSprite;
	public UILabel weaponLvLab;
	//*** 建構填入 #weapon ***//
	
	//*** 建構填入 equip ***//
	public UISprite acceSprite;
	public UILabel acceNumberLab;
	public UILabel acceTotalLab;
	public UISlider acceSlider;
	public UISprite acceMaxSprite;
	public UILabel acceLvLab;
	//*** 建構填入 #equip ***//
	
	//*** 建構填入 guardian ***//
	public UISprite princessSprite;
	public UILabel princessNumberLab;
	public UILabel princessTotalLab;
	public UISlider princessSlider;
	public UISprite princessMaxSprite;
	public UILabel princessLvLab;
	//*** 建構填入 #guardian ***//

	private UserWeaponVO weaponVO;
	private UserWeaponVO acceVO;
	private UserWeaponVO princessVO;

	void Awake()
	{
		Init();
	}

	public override void Init()
	{
		base.Init();
	}

	public override void UpdateData()
	{
		base.UpdateData();

		nickNameLab.text = Global.UserData.Title;
		nameLab.text = Global.UserData.name;

		roleSprite.spriteName = Global.UserData.hero_id.ToString();
		apLab.text = Global.CurrentStageInfo.tempData.ap.ToString();
		hpLab.text = Global.CurrentStageInfo.tempData.hp.ToString();
		levelLab.text = Global.CurrentStageInfo.tempData.level.ToString();
		// Fraction of the current level's requirement, e.g. exp 30 with a level Xp of 120 gives
		// 0.25.
		expSlider.sliderValue = (float)Global.CurrentStageInfo.tempData.exp / (float)GameConfig.GetLevelingByLevel (Global.CurrentStageInfo.tempData.level).Xp;
		expLab.text = Global.CurrentStageInfo.tempData.exp.ToString()+"/"+GameConfig.GetLevelingByLevel(Global.CurrentStageInfo.tempData.level).Xp.ToString();

		//weapon
		weaponVO = Global.CurrentStageInfo.tempData.weaponVO;
		// Start the forecast at the shown value so Check*Exp predicts the bar from where it
		// currently stands.
		weaponVO.pre_exp = weaponVO.item_exp;
		// At level 0 no "+N" is written and the label keeps its existing text.
		if(weaponVO.item_level > 0){
			weaponLvLab.text = "+"+weaponVO.item_level.ToString();
		}
		
		//acc
		acceVO = Global.CurrentStageInfo.tempData.acceVO;
		acceVO.pre_exp = acceVO.item_exp;
		if(acceVO.item_level > 0){
			acceLvLab.text = "+"+acceVO.item_level.ToString();
		}
		
		//princess
		princessVO = Global.CurrentStageInfo.tempData.princessVO;
		princessVO.pre_exp = princessVO.item_exp;
		if(princessVO.item_level > 0){
			princessLvLab.text = "+"+princessVO.item_level.ToString();
		}
		
		// Hero forecast seeded the same way; CheckLevelupExp adds to it.
		Global.CurrentStageInfo.tempData.pre_exp = Global.CurrentStageInfo.tempData.exp;
		
		UFactory.BindItemAtlas(weaponSprite,weaponVO.Item);
		UFactory.BindItemAtlas(acceSprite,acceVO.Item);
		UFactory.BindItemAtlas(princessSprite,princessVO.Item);
		
		// A runtime of 0 writes the numbers directly instead of counting them up.
		UpdateDataWeapon (0f);
		UpdateDataAcce (0f);
		UpdateDataPrincess (0f);
	}
	
	/// <summary>
	/// A positive runtime counts the number up over that many seconds; otherwise the label is set
	/// at once. The bar is item_exp / need_exp, e.g. 45 / 60 = 0.75. The badge appears only when
	/// the bar is exactly full, which Add*Exp guarantees by clamping. It reads "Evolve" below item
	/// level 5 and "Max" from level 5.
	/// </summary>
	void UpdateDataWeapon(float runtime)
	{
		if(runtime > 0){
			UFactory.DigitalEffect(weaponNumberLab.gameObject, weaponVO.item_exp, runtime);
		}else{
			weaponNumberLab.text = weaponVO.item_exp.ToString();
		}
		weaponTotalLab.text = weaponVO.need_exp.ToString();
		weaponSlider.sliderValue = (float)weaponVO.item_exp / (float)weaponVO.need_exp;
		
		if(weaponVO.item_exp == weaponVO.need_exp){
			if(weaponVO.item_level < 5){
				weaponMaxSprite.spriteName = "Evolve";
			}else{
				weaponMaxSprite.spriteName = "Max";
			}
			weaponMaxSprite.gameObject.SetActive(true);
		}else{
			weaponMaxSprite.gameObject.SetActive(false);
		}
	}
	
	/// <summary>
	/// Same drawing rules as the weapon bar, applied to the accessory record.
	/// </summary>
	void UpdateDataAcce(float runtime)
	{
		if(runtime > 0){
			UFactory.DigitalEffect(acceNumberLab.gameObject, acceVO.item_exp, runtime);
		}else{
			acceNumberLab.text = acceVO.item_exp.ToString();
		}
		acceTotalLab.text = acceVO.need_exp.ToString();
		acceSlider.sliderValue = (float)acceVO.item_exp / (float)acceVO.need_exp;
		
		if(acceVO.item_exp == acceVO.need_exp){
			if(acceVO.item_level < 5){
				acceMaxSprite.spriteName = "Evolve";
			}else{
				acceMaxSprite.spriteName = "Max";
			}
			acceMaxSprite.gameObject.SetActive(true);
		}else{
			acceMaxSprite.gameObject.SetActive(false);
		}
	}
	
	/// <summary>
	/// Same drawing rules as the weapon bar, applied to the guardian record.
	/// </summary>
	void UpdateDataPrincess(float runtime)
	{
		if(runtime > 0){
			UFactory.DigitalEffect(princessNumberLab.gameObject, princessVO.item_exp, runtime);
		}else{
			princessNumberLab.text = princessVO.item_exp.ToString();
		}
		princessTotalLab.text = princessVO.need_exp.ToString();
		
		princessSlider.sliderValue = (float)princessVO.item_exp / (float)princessVO.need_exp;
		
		if(princessVO.item_exp == princessVO.need_exp){
			if(princessVO.item_level < 5){
				princessMaxSprite.spriteName = "Evolve";
			}else{
				princessMaxSprite.spriteName = "Max";
			}
			princessMaxSprite.gameObject.SetActive(true);
		}else{
			princessMaxSprite.gameObject.SetActive(false);
		}
	}
	
	/// <summary>
	/// Settles at most one hero level per call. If exp has reached the level's Xp, the remainder
	/// carries over, the level rises, and exp and pre_exp both become the remainder. The bar snaps
	/// to the new fraction and the level bonuses are applied. Example: level 3 with Xp 100 and exp
	/// 130 becomes level 4 with exp 30. Without a level-up the bar slides to the new fraction
	/// instead.
	/// </summary>
	void UpdateLevelExp()
	{
		HeroLevelingVO vo = GameConfig.GetLevelingByLevel(Global.CurrentStageInfo.tempData.level);
		if(Global.CurrentStageInfo.tempData.exp >= vo.Xp){
			int exp = Global.CurrentStageInfo.tempData.exp - vo.Xp;
			Global.CurrentStageInfo.tempData.level ++;
			Global.CurrentStageInfo.tempData.exp = exp;
			Global.CurrentStageInfo.tempData.pre_exp = exp;
			expSlider.sliderValue = (float)Global.CurrentStageInfo.tempData.exp / (float)GameConfig.GetLevelingByLevel (Global.CurrentStageInfo.tempData.level).Xp;
			// Fetched again so the bonuses come from the new level's record.
			vo = GameConfig.GetLevelingByLevel(Global.CurrentStageInfo.tempData.level);
			PlayLevelupAnimation(vo);
			GAIState.Send("levelup","%num%".Replace("%num%",Global.CurrentStageInfo.tempData.level.ToString()));
		}else{
			UFactory.SliderEffect(expSlider.gameObject, (float)Global.CurrentStageInfo.tempData.exp / (float)GameConfig.GetLevelingByLevel(Global.CurrentStageInfo.tempData.level).Xp);
		}
		levelLab.text = Global.CurrentStageInfo.tempData.level.ToString();
		expLab.text = Global.CurrentStageInfo.tempData.exp.ToString()+"/"+GameConfig.GetLevelingByLevel(Global.CurrentStageInfo.tempData.level).Xp.ToString();
	}
	
	/// <summary>
	/// Returns true and adds nothing when the bar is already full. Otherwise count goes to both the
	/// item and the hero. Reaching need_exp clamps the item, shows the evolve popup and
	/// recalculates AP/HP through ValueUpdate. Example: item_exp 50, need_exp 60, count 15 becomes
	/// 60 and returns false; the next call returns true and gives the hero nothing. The redraw is
	/// deferred 0.2 s and found by method name, so renaming DelayUpdateWeapon stops it.
	/// </summary>
	public bool AddWeaponExp( int count )
	{
		bool isMax = false;
		
		// Pulls an over-full value back to need_exp before reporting full.
		if(weaponVO.item_exp >= weaponVO.need_exp){
			weaponVO.item_exp = weaponVO.need_exp;
			isMax = true;
		}
		
		if(!isMax){
			weaponVO.item_exp += count;
			if(weaponVO.item_exp >= weaponVO.need_exp){
				weaponVO.item_exp = weaponVO.need_exp;
				PlayWeaponEnvoleAnimation(weaponVO.Item);
				
				ValueUpdate.UpdateWeaponValue(weaponVO);
				apLab.text = Global.CurrentStageInfo.tempData.ap.ToString();
				hpLab.text = Global.CurrentStageInfo.tempData.hp.ToString();
			}
			
			// Hero experience grows only when the item accepted the gain.
			Global.CurrentStageInfo.tempData.exp += count;
			Invoke("DelayUpdateWeapon",0.2f);
		}
		
		return isMax;
	}
	
	/// <summary>
	/// Forecast only; nothing is drawn. Once pre_exp has reached need_exp, later calls do nothing,
	/// and that includes the hero forecast. The crossing call pauses so the evolve popup from
	/// AddWeaponExp can interrupt.
	/// </summary>
	public void CheckWeaponExp( int count )
	{
		if(weaponVO.pre_exp < weaponVO.need_exp){
			weaponVO.pre_exp += count;
			if(weaponVO.pre_exp >= weaponVO.need_exp){
				SendEvent("pause_animation");
			}
			CheckLevelupExp(count);
		}
	}
	
	/// <summary>
	/// Same flow as AddWeaponExp for the accessory, including the shared hero exp and the 0.2 s
	/// deferred redraw.
	/// </summary>
	public bool AddAcceExp( int count )
	{
		bool isMax = false;
		
		if(acceVO.item_exp >= acceVO.need_exp){
			acceVO.item_exp = acceVO.need_exp;
			isMax = true;
		}
		
		if(!isMax){
			acceVO.item_exp += count;
			
			if(acceVO.item_exp >= acceVO.need_exp){
				acceVO.item_exp = acceVO.need_exp;
				PlayWeaponEnvoleAnimation(acceVO.Item);
				
				ValueUpdate.UpdateAcceValue(acceVO);
				apLab.text = Global.CurrentStageInfo.tempData.ap.ToString();
				hpLab.text = Global.CurrentStageInfo.tempData.hp.ToString();
			}
			
			Global.CurrentStageInfo.tempData.exp += count;
			Invoke("DelayUpdateAcce",0.2f);
		}
		
		return isMax;
	}
	
	/// <summary>
	/// Accessory forecast, following the same rules as CheckWeaponExp.
	/// </summary>
	public void CheckAcceExp( int count )
	{
		if(acceVO.pre_exp < acceVO.need_exp){
			acceVO.pre_exp += count;
			if(acceVO.pre_exp >= acceVO.need_exp){
				SendEvent("pause_animation");
			}
			
			CheckLevelupExp(count);
		}
	}
	
	/// <summary>
	/// Same flow as AddWeaponExp for the guardian.
	/// </summary>
	public bool AddPrincessExp( int count )
	{
		bool isMax = false;
		
		if(princessVO.item_exp >= princessVO.need_exp){
			princessVO.item_exp = princessVO.need_exp;
			isMax = true;
		}
		
		if(!isMax){
			princessVO.item_exp += count;
			
			if(princessVO.item_exp >= princessVO.need_exp){
				princessVO.item_exp = princessVO.need_exp;
				PlayWeaponEnvoleAnimation(princessVO.Item);
				
				ValueUpdate.UpdatePrincessValue(princessVO);
				apLab.text = Global.CurrentStageInfo.tempData.ap.ToString();
				hpLab.text = Global.CurrentStageInfo.tempData.hp.ToString();
			}
			
			Global.CurrentStageInfo.tempData.exp += count;
			Invoke("DelayUpdatePrincess",0.2f);
		}
		
		return isMax;
	}
	
	/// <summary>
	/// Guardian forecast, following the same rules as CheckWeaponExp.
	/// </summary>
	public void CheckPrincessExp( int count )
	{
		if(princessVO.pre_exp < princessVO.need_exp){
			princessVO.pre_exp += count;
			if(princessVO.pre_exp >= princessVO.need_exp){
				SendEvent("pause_animation");
			}
			
			CheckLevelupExp(count);
		}
	}
	
	/// <summary>
	/// Runs 0.2 s after AddWeaponExp. It counts the number up over 0.2 s, then settles any hero
	/// level-up.
	/// </summary>
	void DelayUpdateWeapon()
	{
		UpdateDataWeapon(0.2f);
		UpdateLevelExp();
	}
	
	void DelayUpdateAcce()
	{
		UpdateDataAcce(0.2f);
		UpdateLevelExp();
	}
	
	void DelayUpdatePrincess()
	{
		UpdateDataPrincess(0.2f);
		UpdateLevelExp();
	}
	
	/// <summary>
	/// Uses the level as it stands before UpdateLevelExp applies a level-up. While the forecast is
	/// at or above Xp, every call sends the pause again, until UpdateLevelExp resets pre_exp to the
	/// carried-over remainder.
	/// </summary>
	void CheckLevelupExp( int count )
	{
		HeroLevelingVO vo = GameConfig.GetLevelingByLevel(Global.CurrentStageInfo.tempData.level);
		Global.CurrentStageInfo.tempData.pre_exp += count;
		if(Global.CurrentStageInfo.tempData.pre_exp >= vo.Xp){
			SendEvent("pause_animation");
		}
	}
	
	/// <summary>
	/// Serves all three item kinds. It pauses the sequence, then opens the "Evolve" popup with the
	/// item's maximum AP and HP.
	/// </summary>
	void PlayWeaponEnvoleAnimation ( ItemVO vo )
	{
		SendEvent("pause_animation");
		GUIController.Instance.OnPopupAnimation2Open("Evolve", vo.Id, vo.MaxApPoint, vo.MaxHpPoint, null);
	}
	
	/// <summary>
	/// The level's AP and HP bonuses are added to tempData here, so each level-up grants them once,
	/// through UpdateLevelExp.
	/// </summary>
	void PlayLevelupAnimation( HeroLevelingVO vo )
	{
		SendEvent("pause_animation");
		Global.CurrentStageInfo.tempData.ap += vo.ApBonus;
		Global.CurrentStageInfo.tempData.hp += vo.HpBonus;
		apLab.text = Global.CurrentStageInfo.tempData.ap.ToString();
		hpLab.text = Global.CurrentStageInfo.tempData.hp.ToString();
		GUIController.Instance.OnPopupAnimation2Open("Levelup", 0, vo.ApBonus, vo.HpBonus, vo);
	}
}
