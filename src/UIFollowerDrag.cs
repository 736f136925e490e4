/*
 * Shows one follower page in the formation list: name, job, stats, skill level and a 3D avatar
 * under heroObject. Open clears the gain labels and fills the rest through UpdateData, which
 * creates the avatar only when none exists. Upgrade runs after a level-up. It compares the
 * previous level's config with the current one to announce a new weapon or skill level, writes the
 * gains, then refreshes and plays a win pose. The value button opens an info popup and hides the
 * avatar until the popup reports it is over.
 */
using UnityEngine;

public class UIFollowerDrag : UIElement {
	
	public UILabel nameLab;
	public UILabel jobLab;
	public UILabel levelLab;
	public UILabel apLab;
	public UILabel hpLab;
	public UILabel skillLevelLab;
	public UISprite skillIconSprite;
	public UISprite backgroundSprite;
	public UILabel addLevelLab;
	public UILabel addHPLab;
	public UILabel addAPLab;
	public UILabel addSkillLevelLab;
	public UILabel plusLab;
	public GameObject heroObject;
	public GameObject valueBtnObject;
	
	public UserFollowerVO vo;
	
	public GameObject inUseObject;
	
	 //値がはいったときに表示する、強さいろいろ一覧のポップ(普通に編成する時は出ない)
	private GameObject valueInfoObject = null;
	
	/// <summary>
	/// Avatar instance; Upgrade destroys it and sets it to null, so the next UpdateData creates one
	/// with the current weapon.
	/// </summary>
	private GameObject charactorObj = null;
	
	private void Awake() {
		this.Init();
	}
	
	/**
	 * 初期化
	 */
	public override void Init() {
		base.Init();
		this.AddButtonMessage(valueBtnObject, "OnValueTap");
	}
	/**
	 * 編成画面を開く際の処理
	 */
	public override void Open() {
		base.Open();
		
		addAPLab.text = string.Empty;
		addHPLab.text = string.Empty;
		addSkillLevelLab.text = string.Empty;
		addLevelLab.text = string.Empty;
		
		//名前、職業表示
		
		nameLab.text = vo.Character.Name;
		
		jobLab.text = vo.Character.JobVO.Name;
		//フォロワー画面情報更新
		UpdateData();
		
		//スキル画像表示
		skillIconSprite.spriteName = vo.Character.Job.ToString();
		
		
		if (vo.order > 0) {
			inUseObject.SetActive(true);
		} else {
			inUseObject.SetActive(false);
		}
	}
	
	/**
	 * フォロワー情報を編集
	 */
	public override void UpdateData() {
		base.UpdateData();
		//AP数値表示
		apLab.text = vo.ap_total.ToString();
		//HP数値表示
		hpLab.text = vo.hp_total.ToString();
		//レベル数値
		levelLab.text = vo.follower_level.ToString();
		//スキルレベル表示(スキル名は表示しない)
		skillLevelLab.text = L("labLv") + vo.Leveling.Skill.ToString();
		
		//キャラ表示がなければ作る
		if (charactorObj == null) {
			charactorObj = UFactory.CreateHeroAvatar(vo.Character.Id, vo.Leveling.WeaponId);
			charactorObj.transform.parent = heroObject.transform;
			charactorObj.transform.localPosition = Vector3.zero;
			charactorObj.transform.localScale = vo.follower_id == 2004 ? Vector3.one * 500 : Vector3.one * 550;
			// UIDragPanelContents lets drags that start on the avatar scroll the enclosing panel.
			charactorObj.AddComponent<UIDragPanelContents>();
		}
		
		// プラス値があれば、表示追加
		if (vo.plus_level > 0) {
			// The suffix is rebuilt from the base name each time, so repeated UpdateData calls do
			// not stack it.
			this.nameLab.text = vo.Character.Name + "+" + vo.plus_level.ToString();
		}
	}
	
	/**
	 * 値を見る時のポップアップ
	 */
	private void OnValueTap(){		
		// At most one info popup per cell; the avatar is hidden while it is open and shown again
		// in OnValueOver.
		if(valueInfoObject == null){
			valueInfoObject = UIGameRoot.Add("UI/UIFollowerValueInfo");
			UIFollowerValueInfoView followerScript = valueInfoObject.GetComponent<UIFollowerValueInfoView>();	
			followerScript.followerVO = vo;
			//ポップの閉じを監視
			followerScript.onOver = OnValueOver;		
			followerScript.Open();
			
			//キャラを一時的に見えなくする
			charactorObj.SetActive(false);
		}
	}
	
	private void OnValueOver(object obj)
	{
		//キャラを再表示する
		charactorObj.SetActive(true);
	}
	
	/**
	 * 進化した時に呼ばれる(種類が変わったら加算表示がされる)
	 */
	public bool Upgrade(){
		bool isReturn = false;
		
		// Looks up the config for the previous level, follower_level - 1; if none exists, no alert
		// or gain text is produced. A changed weapon and skill gives the first alert, a weapon
		// change alone the second, and a skill change alone the third. A weapon change destroys
		// the avatar so UpdateData rebuilds it. The gains are read from labels that still hold the
		// old values: levelLab "4" with follower_level 5 gives "+1". Returns true when an alert
		// was shown.
		FollowerLevelVO followerlvVO = GameConfig.GetFollowerLevelByCIdAndLevel(vo.follower_id, vo.follower_level - 1);
		
		
		if(followerlvVO != null){
			//リストの武器も、スキルも違う場合
			if(followerlvVO.WeaponId != vo.Leveling.WeaponId && followerlvVO.Skill != vo.Leveling.Skill){
				Destroy(charactorObj);
				charactorObj = null;
				addSkillLevelLab.text = "+1";
				
				ItemVO iVo = GameConfig.GetItemById(vo.Leveling.WeaponId);				
				string str = L("alertFollowerLevelup1");
				str = str.Replace("%name%", vo.Character.Name);
				str = str.Replace("%item%", iVo.Name);
				str = str.Replace("%skill%", vo.Character.SkillName);
				str = str.Replace("%skill_level%", vo.Leveling.Skill.ToString());
				
				isReturn = true;
				AlertTip(str);
				
			//リスト武器のみいがちがう場合(使用武器が違う 例→棍棒→刀)
			}else if(followerlvVO.WeaponId != vo.Leveling.WeaponId){
				Destroy(charactorObj);
				charactorObj = null;
				
				ItemVO nVo = GameConfig.GetItemById(vo.Leveling.WeaponId);				
				
				string str = L("alertFollowerLevelup2");
				
				str = str.Replace("%name%", vo.Character.Name);
				str = str.Replace("%item%", nVo.Name);
				
				isReturn = true;
				AlertTip(str);
				
			//スキルの効果だけ違う場合	（スキルレベルアップ）
			}else if(followerlvVO.Skill != vo.Leveling.Skill){
				addSkillLevelLab.text = "+1";
				
				
				string str = L("alertFollowerLevelup3");
				str = str.Replace("%skill%", vo.Character.SkillName);
				str = str.Replace("%skill_level%", vo.Leveling.Skill.ToString());
				
				isReturn = true;
				AlertTip(str);
			}else{
				addSkillLevelLab.text = string.Empty;
			}
			
			//前回のレベルから今回のレベルが引かれた後、加算表示
			addLevelLab.text = "+"+(vo.follower_level - int.Parse(levelLab.text)).ToString();
			//前回の攻撃力から今回の攻撃力が引かれた後、加算表示
			addAPLab.text = "+"+(vo.ap_total - int.Parse(apLab.text)).ToString();
			//前回のたいきゅうから今回のたいきゅうが引かれた後、加算表示
			addHPLab.text = "+"+(vo.hp_total - int.Parse(hpLab.text)).ToString();
		}
		
		//ガッツポーズ
		UpdateData();
		// UpdateData above overwrote the labels the gains were read from, so the gains must be
		// computed first; the win pose is scheduled through Invoke rather than called inline.
		Invoke("PlayWinAnimation", 0f);
		
		return isReturn;
	}
	
	public void PlayWinAnimation(){
		// Does nothing when there is no avatar.
		if (charactorObj != null) {
			//キャラのモーションを動かす
			charactorObj.GetComponent<Hero>().ShowWinningAction();
		}
	}
	
	//使用情報変更
	public void CheckInUse(){
		// An order above 0 marks the follower as in use, the same test Open applies.
		if (vo.order > 0) {
			inUseObject.SetActive(true);
		} else {
			inUseObject.SetActive(false);
		}
	}
}
