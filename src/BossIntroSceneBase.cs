/*
 * Runs the boss intro cutscenes and lays out the base that each boss subclass builds on. A caller
 * first runs Init and then ExtractBundle, which turns the boss ids into asset names, loads them
 * from an AssetBundle and caches them in srcDic. StartScene then starts the double-tap skip
 * watcher. Subclasses then call StartStroyScene or StartEventScene, which build the scene from the
 * cache, put the boss under the "Pos" node and schedule OnSceneStart after startDelay. OnSceneEnd,
 * reached by a timer or by skipping, stops every timer and coroutine, destroys the scene and the
 * boss, and fires onSceneEnd.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class BossIntroSceneBase : UBehaviour
{
	public const string BG_NAME = "BG";
	public const string STORY_INTRO_NAME = "BossIntro";
	public const string EVENT_INTRO_NAME = "EventIntro";
	
	public const string BG_SHADER = "Unlit/Transparent Cutout";
	
	public const float FGOutLineSize = 0.1f;
	
	public enum Type
	{
		Stroy,
		Event
	}
	
	public delegate void OnSceneEndDelegate();
	
	/// <summary>
	/// Time of the last tap in realtimeSinceStartup seconds, where 0 means no tap yet;
	/// doubleClickDelay is the largest gap that still counts as a double tap.
	/// </summary>
	float lastTimeStamp = 0;
	private float doubleClickDelay = 0.2f;
	private bool skipEnabled = true;
	
	protected float startDelay = 0.1f;
	protected float endDelay = 0.8f;
	
	protected string openAnimName = "Opening";
	
	[System.NonSerialized]
	public GameObject sceneObject = null;
	
	[System.NonSerialized]
	public Monster monster = null;
	
	public int areaId = 0;
	
	protected List<int> bossIdList = null;
	protected List<int> bgIdList = null;
	protected GameObject posObject = null;
	
	protected GameObject bgObject = null;
	
	protected Camera sceneCamera = null;
	protected Dictionary<string, Object> srcDic = null;
	
	public OnSceneEndDelegate onSceneEnd = null;
	
	protected int bossId;
	protected float openAnimLength = 0;
	
	protected Type type;
	
	public bool SkipEnabled
	{
		get { return skipEnabled; }
		set { skipEnabled = value; }
	}
	
	/// <summary>
	/// Default opening: plays the openAnimName clip and ends the scene endDelay seconds after it
	/// finishes, so a 1.5s clip with endDelay 0.8 ends at 2.3s.
	/// </summary>
	protected virtual void OnSceneStart()
	{
		monster.HideStateUI();
		openAnimLength = monster.PlayAnimation( openAnimName );
			
		Invoke("OnSceneEnd", openAnimLength + endDelay);
	}
	
	/// <summary>
	/// Timers and coroutines are stopped before anything is destroyed, because the invoked
	/// callbacks use monster and would otherwise run on a destroyed object. Unused assets are
	/// unloaded only after both objects are destroyed.
	/// </summary>
	protected virtual void OnSceneEnd()
	{
		StopTapCheck();
		
		StopAllCoroutines();
		CancelInvoke();
		
		Destroy(sceneObject);
		Destroy(monster.gameObject);
		
		sceneObject = null;
		monster = null;
		
		Resources.UnloadUnusedAssets();
		
		if(onSceneEnd != null)
			onSceneEnd();
	}
	
	protected virtual void PlaySFX(string path)
	{
		AudioController.Instance.AddSound(path);
	}
	
	protected virtual void PlaySFX(string path, float delayTime)
	{
		AudioController.Instance.AddSound(path, delayTime);
	}
	
	protected virtual void PlayLoopSFX(string path, float duration)
	{
		AudioController.Instance.AddSound(path, true, 0, duration);
		
	}
	
	/// <summary>
	/// The coroutine is started by name, which passes a single object, so path and interval travel
	/// in a Hashtable. The old beat is stopped first so only one runs at a time. With a duration of
	/// 0 the beat keeps going until StopBeatSound is called.
	/// </summary>
	protected void StartBeatSound(string path, float interval = 5.5f, float duration = 0)
	{
		Hashtable table = new Hashtable();
		table["path"] = path;
		table["interval"] = interval;
		
		StopCoroutine("OnBeating");
		StartCoroutine("OnBeating", table);
		
		if(duration > 0)
		{
			Invoke("StopBeatSound", duration);	
		}
		
	}
	
	protected void StopBeatSound()
	{
		if(IsInvoking("StopBeatSound")) 
		{
			CancelInvoke("StopBeatSound");
		}
		
		StopCoroutine("OnBeating");
		
	}
	
	/// <summary>
	/// Plays the sound at once and then after each interval, until it is stopped by name.
	/// </summary>
	IEnumerator OnBeating(Hashtable arg)
	{
		string path = arg["path"].ToString();
		float interval = (float)arg["interval"];
		
		while(true)
		{
			PlaySFX(path);
			yield return new WaitForSeconds(interval);
		}
	}
	
	/// <summary>
	/// Only direct children are visited. Children whose names contain "FG" or "TOP" get an outline
	/// of FGOutLineSize, and in the editor every other child has its shader reset.
	/// </summary>
	protected void SetFGOutLine(GameObject target)
	{

		for (int i = 0, iMax = target.transform.childCount; i < iMax; i++) 
		{
			Transform obj = target.transform.GetChild(i);
			if (obj.name.Contains("FG") || obj.name.Contains("TOP"))
			{
				UFactory.SetFGOutline(obj.gameObject, FGOutLineSize);
			} 
			else
			{
				if (Application.platform == RuntimePlatform.OSXEditor || Application.platform == RuntimePlatform.WindowsEditor)
				{
					UFactory.ResetObjectShader(obj.gameObject);
				}
			}
		}
	}
	
	/// <summary>
	/// Creates the boss only when monster is null, so a second call keeps the first instance.
	/// posObject has to be set beforehand by InitAnimAssets, because the boss is parented to it at
	/// local zero.
	/// </summary>
	protected void InitBossObject(int bossID)
	{		
		bossId = bossID;
		if (monster == null) 
		{
			GameObject src = BattleResourceManager.Instance.CreateMonsterObjectEmpty(bossId);
			src.name = "IntroBoss[" + bossId + "]";
			
			monster = src.GetComponent<Monster>();
			monster.gameObject.transform.parent = posObject.transform;
			monster.transform.localPosition = Vector3.zero;
			monster.monsterType = "boss";
		} 
		else
		{
			Debug.Log(">>>>> Monster was Already inited");
		}
		
	}
	
	/// <summary>
	/// Looks up the "Camera" and "Pos" children of sceneObject. A missing child is only logged and
	/// leaves the field at its previous value.
	/// </summary>
	protected void InitAnimAssets(GameObject sceneObj)
	{
		Transform camTransform =  sceneObject.transform.Find("Camera");
		if( camTransform != null )
		{
			sceneCamera = camTransform.GetComponent<Camera>();
		}
		else
		{
			Debug.Log("Can't Find Camera Object int the Battle Intro");	
		}
		
		Transform pos =  sceneObject.transform.Find("Pos");
		if( pos != null )
		{
			posObject = pos.gameObject;
		}
		else
		{
			Debug.Log("Can't Find Pos Object int the Battle Intro");	
		}


	}
	
	/// <summary>
	/// Maps each requested id to its position in bossIdList and builds a 1-based asset name from
	/// it. For example, with bossIdList {3145,3146,3147} and idList {3146}, an Event type gives
	/// ["EventIntro2"], while a Stroy type gives ["BossIntro","BG2"]. Ids that are not in
	/// bossIdList are skipped.
	/// </summary>
	protected List<string> GetLoadListByBossIdList(List<int> idList)
	{
		List<string> loadList = new List<string>();
		
		int start = 0;
		int length = idList.Count;
		string nameStr = string.Empty;
		
		if(type == Type.Stroy)
		{
			loadList.Add( STORY_INTRO_NAME );	
		}
		
		for(; start < length ; start++)
		{
			int bossId = idList[start];
			int index = bossIdList.FindIndex((int id) => id == bossId);
			
			Debug.Log(">>>>>>>>>>>>>>>>>>>>>> Find Index[" + index + "] by Boss Id: [" + bossId + "]");
			
			if(index > -1)
			{
				if(type == Type.Stroy)
				{
					nameStr = BG_NAME + (index + 1);	
					
				}
				else if(type == Type.Event)
				{
					nameStr = EVENT_INTRO_NAME + (index + 1);
					
				}
				
				if(!string.IsNullOrEmpty(nameStr))
					loadList.Add(nameStr);
			}
		}
		
		return loadList;	
	}
	
	/// <summary>
	/// If an asset name appears more than once, the first loaded object is kept and later loads are
	/// only logged.
	/// </summary>
	void LoadAssetsFromBundle(List<string> loadList, AssetBundle bundle)
	{
		for(int i= 0, iMax = loadList.Count; i < iMax; i++)
		{
			string nameStr = loadList[i];
			
			Object src = bundle.Load(nameStr);
			Debug.Log("Load Assets +++++++++++++++++++++++++[" + i + "][" + nameStr + "]: " + src);
			
			if(!srcDic.ContainsKey(nameStr))
			{
				srcDic.Add(nameStr, src);
			}
			else
			{
				Debug.Log(">>>>>>>>>>>>>> Already Load Asset: " + nameStr);	
			}
		}
	}
	
	Object GetAssetSrc(string name)
	{
		if(srcDic.ContainsKey(name))
		{
			Object src = srcDic[name];
			return src;
		}
		return null;
	}
	
	
	/// <summary>
	/// The shared BossIntro prefab is the scene root, and BG(index+1) is added under it as
	/// "Battle". If the BG asset is missing the scene still starts, but without a background.
	/// </summary>
	protected void StartStroyScene(int index)
	{
		Debug.Log("++++++++++++++++++++++++++++++++Start Story Scene: " + index);
		
		if(sceneObject != null)
		{
			Destroy(sceneObject);
		}
		
		/*
		 *  SCENE
		 */
		Object src = GetAssetSrc(STORY_INTRO_NAME);
		
		if(src != null)
		{
			sceneObject = GameObject.Instantiate(src) as GameObject;
			sceneObject.transform.parent = this.transform;
			sceneObject.transform.localPosition = Vector3.zero;
			
			/*
			 *  BATTLE SCREEN
			 */
			string bgStr = BG_NAME + (index + 1);
			src = GetAssetSrc(bgStr);
			Debug.Log(">>>>>>>>>>>>> Get BG Src[" + index + "][" +bgStr+ "]: " + src);
			
			if(src != null)
			{
				bgObject = GameObject.Instantiate(src) as GameObject;
				bgObject.name = "Battle";
				bgObject.transform.parent = sceneObject.transform;
				bgObject.transform.localPosition = Vector3.zero;
				
				Debug.Log(">>>>>>>>>>>>> Get bgObject: " + bgObject);
				
				SetFGOutLine(bgObject);
			}
			
			/*
			 *  POS
			 */
			InitAnimAssets(sceneObject);
			InitBossObject(bossId);
			
			sceneObject.SetActive(true);
			Invoke("OnSceneStart", startDelay);
		}
		else
		{
			Debug.Log(">>>>>>>>>>> Get Stroy Scene Object Failed!! ");
		}
	}
	
	/// <summary>
	/// The EventIntro(index+1) prefab has to contain a "Battle" child. Without that child nothing
	/// is set up and OnSceneStart is never scheduled.
	/// </summary>
	protected void StartEventScene(int index)
	{		
		if(sceneObject != null)
		{
			Destroy(sceneObject);
		}
		
		string bgStr = EVENT_INTRO_NAME + (index + 1);
		Debug.Log(">>>>>>>>>>>>> Start Event Scene: [" + index + "] : " + bgStr);
		
		Object src = GetAssetSrc(bgStr);
		
		if(src != null)
		{
			sceneObject = GameObject.Instantiate(src) as GameObject;
			sceneObject.name = "Scene";
			sceneObject.transform.parent = this.gameObject.transform;
			sceneObject.transform.localPosition = Vector3.zero;
			
			/*
			 *  BATTLE SCREEN
			 */
			
			Transform battle = sceneObject.transform.Find("Battle");
			if( battle != null )
			{
				bgObject = battle.gameObject;
				SetFGOutLine(bgObject);
				
				InitAnimAssets(sceneObject);
				InitBossObject(bossId);
				
				sceneObject.SetActive(true);
				Invoke("OnSceneStart", startDelay);
			}
			else
			{
				Debug.Log("Can't find Battle Object In Scene");				
			}
		}
		else
		{
			Debug.Log("Can't Load SceneObjct From Bundle!!!");
		}
	}
	
	/// <summary>
	/// A positive duration also starts the part's MonsterSkillEffect timer. With 0 the part is only
	/// activated.
	/// </summary>
	protected void ShowAttackEffect(string name, float duration)
	{
		GameObject obj = monster.specSetting.GetPartByName(name);
		if(obj != null)
		{
			obj.SetActive(true);
			if(duration > 0)
			{
				MonsterSkillEffect mse = obj.GetComponent<MonsterSkillEffect>();
				if(mse != null)
				{
					mse.StartEffect(duration);
				}
			}
		}
	}
	
	protected void ShowAttackEffect(string name)
	{
		ShowAttackEffect(name, 0);
	}
	
	/// <summary>
	/// Builds three copies of a battle prefab under a new empty parent, laid out side by side by
	/// SetLocalBGObject.
	/// </summary>
	GameObject GetLocalBattleAsBg(Object src)
	{
		GameObject bg = new GameObject();
		
		GameObject obj1 = GameObject.Instantiate(src) as GameObject;
		GameObject obj2 = GameObject.Instantiate(src) as GameObject;
		GameObject obj3 = GameObject.Instantiate(src) as GameObject;
		
		obj1.transform.parent = bg.transform;
		obj2.transform.parent = bg.transform;
		obj3.transform.parent = bg.transform;
		
		SetLocalBGObject(obj1, 1);
		SetLocalBGObject(obj2, 2);
		SetLocalBGObject(obj3, 3);	
		
		return bg;
	}
	
	/// <summary>
	/// Copies are spaced 53 units apart on x: index 1 sits at 0, index 2 at 53 and index 3 at 106.
	/// FG and TOP children inside "Battle" get an outline, FG scale and a -4 z shift. All other
	/// children move -2 on z, get the base scale and the BG shader. "F2" children stay visible only
	/// in the first copy. A top-level "BG" child is stretched to a y scale of 2.
	/// </summary>
	void SetLocalBGObject(GameObject obj, int index)
	{
		obj.transform.localPosition = new Vector3((index-1) * 53 ,0 ,0 );
		
		Vector3 xMovePos = new Vector3(0 , 0, -2);
		Vector3 xBasePos = new Vector3(1.2f, 1, 1);
		Vector3 fgPos = new Vector3(1, 1 ,0.6f);
		
		Vector3 fgMovePos = new Vector3(0, 0, -4);
		
		for (int i = 0, iMax = obj.transform.childCount; i < iMax; i++) 
		{
			Transform t = obj.transform.GetChild(i);
			if(t != null)
			{
				if(t.name == "Battle")
				{
					for (int j = 0, jMax = t.childCount; j < jMax; j++) 
					{
						Transform child = t.GetChild(j);
						
						if(child.name.Contains("FG") || child.name.Contains("TOP"))
						{
							UFactory.SetFGOutline(child.gameObject);
							child.localScale = fgPos;
							child.localPosition += fgMovePos;
						}
						else
						{
							if(child.name.Contains("F2"))
							{
								if(index != 1)
								{
									child.gameObject.SetActive(false);
								}
							}
							child.localPosition += xMovePos;
							child.localScale = xBasePos;
							
							SetBGShader(child);
						}
					}
				}
				else
				{
					t.localPosition += xMovePos;
					t.localScale = xBasePos;
					if(t.name == BG_NAME)
					{
						t.localScale = new Vector3(1, 2, 1);
					}
					
					SetBGShader(t);
				}
			}
		}
	}
	
	void SetBGShader(Transform t)
	{
		if(t.renderer != null && t.renderer.material  != null)
		{
			t.renderer.material.shader = Shader.Find( BG_SHADER );
		}
	}
	
	//-------------------------------------------------------------------------
	public void SkipIntro()
	{
		OnSceneEnd();
	}
	
	/// <summary>
	/// The watcher starts only through StartScene, and only when SkipEnabled is true.
	/// </summary>
	protected void StratTapCheck()
	{
		StartCoroutine("OnTapChecking");	
	}
	
	protected void StopTapCheck()
	{
		StopCoroutine("OnTapChecking");
	}
	
	/// <summary>
	/// Checks each frame for a new mouse press. Taps at 10.00s and then 10.15s are 0.15s apart,
	/// which is under 0.2, so the intro is skipped. Taps at 10.0s and 10.5s are not, and the
	/// timestamp moves to 10.5.
	/// </summary>
	IEnumerator OnTapChecking()
	{
		while(true)
		{
			if(Input.GetMouseButtonDown(0))
			{
				float curTime = Time.realtimeSinceStartup;				
				if(lastTimeStamp == 0)
				{
					lastTimeStamp = curTime;					
				}
				else
				{					
					float deltaTime = curTime - lastTimeStamp;
					if(deltaTime < doubleClickDelay)
					{
						SkipIntro();
						StopTapCheck();
					}
					lastTimeStamp = curTime;
				}
			}
			
			yield return null;
		}	
	}
	
	public virtual void Init()
	{
		
	}
	
	/// <summary>
	/// Init must already have set bossIdList and type. ExtractBundle must already have filled
	/// srcDic, because subclasses build the scene right after this call.
	/// </summary>
	public virtual void StartScene(int bossID)
	{		
		bossId = bossID;
		
		areaId = BattleController.Instance.stageVO.AreaId;
		
		if(SkipEnabled)
		{
			StratTapCheck();
		}
	}
	
	/// <summary>
	/// Shakes bgObject vertically through iTween. When the shake ends, the method named by callback
	/// is called on this GameObject.
	/// </summary>
	public void Earthquake(float amountY, float duration, string callback)
	{
		iTween.ShakePosition(bgObject, iTween.Hash( "y", amountY, "time", duration,
			"oncompletetarget", this.gameObject, "oncomplete", callback));
	}
	
	public void Earthquake(float amountY, float duration)
	{
		Earthquake(amountY, duration, string.Empty);
	}

	/*
	 *  Build
	 */
	public virtual void ExtractBundle(List<int> bossIdList, AssetBundle bundle)
	{
		if(srcDic != null)
		{
			srcDic.Clear();
		}
		
		srcDic = new Dictionary<string, Object> ();
		
		List<string> loadList = GetLoadListByBossIdList(bossIdList);
		if(loadList != null)
		{			
			LoadAssetsFromBundle(loadList, bundle);
		}
	}
	
	//----------------------------------------------------------------------
	/*
	 *  Release
	 */
	
	public void Dispose()
	{
		if(srcDic != null)
		{
			srcDic.Clear();
			srcDic = null;
		}
		
		if(monster != null)
		{
			Destroy(monster.gameObject);
		}
		
		if(sceneObject != null)
		{
			Destroy(sceneObject);
		}
		monster = null;
		sceneObject = null;
		onSceneEnd = null;
		
		posObject = null;
		bgObject = null;
		sceneCamera = null;
		
		Destroy(this.gameObject);
	}
}
