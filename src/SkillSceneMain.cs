/*
 * Shows the skill display for the inspector's hero id and level once OfflineEntrance finishes
 * start-up, and again on each Start button press.
 */
using UnityEngine;

public class SkillSceneMain : MonoBehaviour
{
	public HeroSkillDisplay skillScene;

	public int heroId = 1001;
	public int skillLevel = 1;

	// Use this for initialization
	void Start() {
		// Relies on OfflineEntrance's Awake having set Instance before this Start runs.
		OfflineEntrance.Instance.onInitComplete = OnInitComplete;
	}

	void OnGUI() {
		if (GUI.Button(new Rect(10, 10, 150, 80), "Start")) {
			ShowHeroSkill();
		}
	}
	
	private void OnInitComplete() {
		Debug.Log(">>>>>>>>>> Show Hero Skill>>>>>>>>>>>>>");
		ShowHeroSkill();
	}

	private void ShowHeroSkill() {
		skillScene.StartScene(heroId, skillLevel);
	}
}
