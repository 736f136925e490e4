/*
 * Draws one leaderboard row with its rank, name and weekly score. Ranks below 4 show the
 * "Crown"+rank sprite instead of a number. AddScore counts the shown score up from the label's own
 * text.
 */
using UnityEngine;

public class UIBattleRanking : UIElement
{
	//*** 建構填入 ***//
	public UISprite crownSprite;
	public UILabel numberLab;
	public UILabel nameLab;
	public UILabel scoreLab;
	//*** 建構填入 ***//

	public FriendVO vo;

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

		if(vo != null){
			if(vo.rank < 4){
				numberLab.text = string.Empty;

				crownSprite.gameObject.SetActive(true);
				crownSprite.spriteName = "Crown"+vo.rank.ToString();

			}else{
				numberLab.text = vo.rank.ToString();
				crownSprite.gameObject.SetActive(false);
			}

			nameLab.text = vo.user_info.name;
			scoreLab.text = vo.weekly_score.ToString();
		}
	}

	public void AddScore( int count )
	{
		// An empty label counts as 0. Other text is parsed as an int, so non-numeric text throws;
		// for example, "120" plus 30 counts up to 150.
		if( string.IsNullOrEmpty(scoreLab.text) ){
			scoreLab.text = "0";
		}
		UFactory.DigitalEffect(scoreLab.gameObject, int.Parse(scoreLab.text)+count, 1f);
	}
}
