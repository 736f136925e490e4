/*
 * Shows the hero's next skill level with its coin cost and requests the upgrade. UpdateData reads
 * the hero from Global.UserData, picks the target level's SkillVO and colours the cost by
 * affordability. OnUpgrade checks coins against the same event-adjusted cost before calling
 * GameAPI. On success the view refreshes itself, broadcasts "update_user_data", plays sound and
 * effect, and sends analytics.
 */
using UnityEngine;

public class UISkillUpgradeView : UIContainer 
{	
	public GameObject btnObject;
	
	public UILabel numberLab;
	public UILabel nameLab;
	public UILabel levelLab;
	
	public UIAnchor inGameUIAnchor;
	public Camera inGameCamera;
	
	public HeroSkillDisplay view;
	
	UserHeroVO heroVO;
	SkillVO targetSkillVO;
	
	void Awake()
	{
		Init();		
	}

	public override void Init()
	{
		AddTitle(L("TitleSkillUpgrade"));
		base.Init();
		
		AddButtonMessage(btnObject,"OnUpgrade");
	}

	public override void Open()
	{
		base.Open();
		
		inGameUIAnchor.uiCamera = inGameCamera;
		UpdateData();
	}

	public override void Closed()
	{
		base.Closed();
		GUIController.Instance.OnSkillUpgradeClose();
	}

	public override void OnCloseTap()
	{
		Closed();
	}
	
	public override void UpdateData()
	{
		base.UpdateData();
		
		heroVO = Global.UserData.Hero;
		
		// Level 5 is the cap. Below it the target is the next level and the button shows, so level
		// 3 displays Lv4. At 5 or above the current level shows and the button is hidden.
		if(heroVO.hero_skill_level < 5)
		{
		    targetSkillVO = GameConfig.GetSkillByJobAndLevel(heroVO.Character.Job,heroVO.hero_skill_level + 1);
		    btnObject.SetActive(true);
		}
		else
		{
		    targetSkillVO = GameConfig.GetSkillByJobAndLevel(heroVO.Character.Job,heroVO.hero_skill_level);
		    btnObject.SetActive(false);
		}
		
		nameLab.text = GameConfig.GetCharacterById(Global.UserData.hero_id).SkillName;
		levelLab.text = L("labLv") + targetSkillVO.SkillLevel.ToString();
		
		// The preview scene level is clamped to at most 5.
		view.StartScene(heroVO.Character.Id,targetSkillVO.SkillLevel < 5 ? targetSkillVO.SkillLevel : 5);
		
		// The raw Cost goes through the market event's GetValue, so the shown price can differ
		// from it; OnUpgrade recomputes it the same way.
		int value = Global.matketEvent.skillUpgradeValue.GetValue(targetSkillVO.Cost);
		numberLab.text = value.ToString();
		
		if(Global.UserData.coin < value) numberLab.color = Color.red;
		else numberLab.color = Color.green;
	}
	
	void OnUpgrade()
	{
		if(Global.UserData.coin >= Global.matketEvent.skillUpgradeValue.GetValue(targetSkillVO.Cost))
		{
			GameAPI.UpgradeHeroSkill(heroVO.hero_id,OnUpgrade_Complete);
		}
		else
		{
			GUIController.Instance.AlertTip(L("alertNoCoin"), false);
			// The alert is moved under this view's label parent so it appears on this screen.
			GUIController.Instance.alertObject.transform.parent = levelLab.transform.parent;
		}
	}
	
	void OnUpgrade_Complete(APIInfo info)
	{
		if(info.code == 0)
		{
			UpdateData();
			SendEvent("update_user_data");
			
			AudioController.Instance.AddSound("UI/05 Power up");
			ParticleEffect("SkillUpgrade");
			
			GUIController.Instance.AlertTip(L("alertSkillLevelupSuccess"),false);
			GUIController.Instance.alertObject.transform.parent = levelLab.transform.parent;
			
			// Only the %level% token in the label is replaced, with the hero's skill level.
			if(Global.isNewuser) GAIState.Send("skills","NU_%job%_%level%".Replace("%level%",heroVO.hero_skill_level.ToString()));
			
			GAIState.Send("skills","%job%_%level%".Replace("%level%",heroVO.hero_skill_level.ToString()));
		}
	}
}
