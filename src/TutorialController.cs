/*
 * Hosts the tutorial and help state machines on its own Tutorial GameObject. Init attaches both
 * machines and loads the tutorial state saved in the user data. OnDo wraps a key and optional info
 * in a TutorialParam and forwards it to whichever machine currently has a state script, and OnHelp
 * loads a help step.
 */
using UnityEngine;

public class TutorialController : UBehaviour
{
	private static TutorialController instance;	

	public TutorialFSM tutorialFSM;
	public THelpFSM helpFSM;
	
	/// <summary>
	/// The cover object.
	/// </summary>
	private GameObject coverObject;

	public static TutorialController Instance{
		get{
			if(instance == null){
				GameObject obj = new GameObject("Tutorial");
				instance = obj.AddComponent<TutorialController>();
			}
			return instance;
		}
	}

	public override void Init ()
	{
		base.Init ();
		tutorialFSM = gameObject.AddComponent<TutorialFSM>();
		helpFSM = gameObject.AddComponent<THelpFSM>();
		//Create Tutorial
		tutorialFSM.OnLoadState(Global.UserData.tutorial);
	}

	void Destroy(){
		Destroy(gameObject);
	}

	public void CrateCover(int index){
		if(coverObject!=null){
			Destroy(coverObject);
		}
		// Only one cover exists at a time, and the index picks the prefab. For example, index 2
		// loads "UI/UITutorialCover2".
		coverObject = UIGameRoot.Add("UI/UITutorialCover"+index);
		coverObject.GetComponent<UITutorialCover>().Open();
	}

	public void OnDo(string key){
		OnDo(new TutorialParam(key,null));
	}

	public void OnDo(string key,object info){
		OnDo(new TutorialParam(key,info));
	}

	/// <summary>
	/// The same parameter goes to both machines, so one action can advance the tutorial and a help
	/// step together.
	/// </summary>
	public void OnDo(TutorialParam param){
		if(tutorialFSM.currentStateScript != null){
			tutorialFSM.currentStateScript.OnDo(param);
		}
		if(helpFSM.currentStateScript !=null){
			helpFSM.currentStateScript.OnDo(param);
		}
	}

	public void OnHelp(int step){
		helpFSM.OnLoadState(step);
	}
}

public class TutorialParam{
	public string key;
	public object info;

	public TutorialParam (){

	}

	public TutorialParam(string key,object info){
		this.key = key;
		this.info = info;
	}
}
