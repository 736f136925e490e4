/*
 * Holds queued achievement ids in rewrdList and shows them one at a time through GUIController.
 * Once CheckNewAchievement is called, it re-invokes itself every second until
 * CancelCheckNewAchievement runs. Each tick dequeues at most one id, and only when the tutorial
 * value is at least 8, exactly one UI root is active and the main GUI object is active.
 */
using UnityEngine;
using System.Collections;

public class AchievementController : UBehaviour {
	private static AchievementController instance;

	public GameObject newAchObject;

	/// <summary>
	/// 待獎勵清單
	/// </summary>
	public Queue rewrdList;

	/// <summary>
	/// Gets the instance.
	/// </summary>
	/// <value>The instance.</value>
	public static AchievementController Instance {
		get {
			if (instance == null) {
				instance = GameObject.Find("Main").AddComponent<AchievementController>();
				instance.rewrdList = new Queue();
			}
			
			return instance;
		}
	}

	void Awake () {
		rewrdList = new Queue();
	}

	/// <summary>
	/// 檢查是否有新成就
	/// </summary>
	public void CheckNewAchievement(){
		// Cancelling first keeps repeated calls from starting more than one one-second loop.
		CancelInvoke("CheckNewAchievement");
		ContinueCheckNewAchievement();
		Invoke("CheckNewAchievement", 1f);
	}
	
	/// <summary>
	/// 持續檢查障礙到恢復正常後...
	/// </summary>
	private void ContinueCheckNewAchievement(){
		if(Global.UserData.tutorial >= 8
		   && UIGameRoot.ActiveCount == 1
		   && GUIController.Instance.mainObject != null
		   && GUIController.Instance.mainObject.activeSelf){
				if(rewrdList.Count > 0){
					int id = (int)rewrdList.Dequeue();
					GUIController.Instance.OnNewAchievementOpen(id);
				}
		}
	}

	public void CancelCheckNewAchievement(){
		CancelInvoke("CheckNewAchievement");
	}
}
