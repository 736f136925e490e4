/*
 * Holds the shared state and setup for the battle-end scenes. StartScene copies the queen, hero
 * list, completion callback and camera out of a BattleOverSceneVO so subclasses can read them.
 * Dispose clears both these references and the VO's, so subclasses call it only after they have
 * used the callback.
 */
using UnityEngine;
using System.Collections.Generic;

public class BattleOverSceneBase : MonoBehaviour {
	
	public const string SEA_WAVE_LAYER = "E2";
	public const int LAYER_DEPTH_INC = 15;
	
	public delegate void OnSceneCompleteHandler();
	
	protected Queen princess;
	protected List<GameObject> heroList;
	
	protected OnSceneCompleteHandler onComplete;
	
	protected BattleOverSceneVO sceneVo;
	
	protected GameCamera gameCamera;
	
	/// <summary>
	/// Looks for a child "Battle", then its SEA_WAVE_LAYER child, and pushes that layer
	/// LAYER_DEPTH_INC (15) units along world z. If either child is missing, nothing moves.
	/// </summary>
	protected void SetSceneObject(GameObject sceneObject){
		if(sceneObject==null) return;

		Debug.Log(">>>>>>>>>>> sceneObject: "+ sceneObject.name);
		Transform battleLayer = sceneObject.transform.Find("Battle");
		if(battleLayer!=null){
			Transform seaWaveLayer = battleLayer.Find(SEA_WAVE_LAYER);// sea wave
			if(seaWaveLayer != null){
				seaWaveLayer.transform.position += new Vector3(0,0,LAYER_DEPTH_INC);
			}
		}
		else
		{
			Debug.Log("Can't Find [ Battle ] !!!!");
		}
		
	}

	/// <summary>
	/// Subclasses call this first, because their Init methods read princess, heroList and sceneVo
	/// straight away.
	/// </summary>
	public virtual void StartScene(BattleOverSceneVO vo){
		sceneVo = vo;
		
		princess = vo.princess;
		heroList = vo.heroList;
		
		onComplete = vo.onComplete;

		gameCamera = GameCamera.Instance;
	}
	
	/// <summary>
	/// This needs sceneVo to be set. Calling it before StartScene, or a second time, throws a
	/// NullReferenceException on sceneVo.
	/// </summary>
	public void Dispose(){
		
		sceneVo.Dispose ();
		sceneVo = null;
		
		princess = null;
		heroList = null;
		gameCamera = null;
		
		onComplete = null;
	}

}

public class BattleOverSceneVO {

	public Queen princess;
	public List<GameObject> heroList;
	public GameObject curSceneObject;
	
	public int areaId;
	public int stageId;
	public int battleId;

	public BattleOverSceneBase.OnSceneCompleteHandler onComplete;

	public BattleOverSceneVO(){}

	/// <summary>
	/// Only the object references are dropped; areaId, stageId and battleId keep their values.
	/// </summary>
	public void Dispose(){
		
	    princess = null;
		heroList = null;
		
		curSceneObject = null;
		
		onComplete = null;
	}
	
}
