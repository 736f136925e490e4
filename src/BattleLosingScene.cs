/*
 * Plays the defeat sequence at the end of a battle. StartScene lets the base copy the shared
 * references, then Init pins the queen in front of the scene and prepares a hidden angry effect.
 * After that, a chain of iTween and Invoke callbacks runs in a fixed order: camera zoom and move,
 * a half-second pause, the losing sound and "Lose" pose, a turn, a walk off to x = -20, and
 * finally teardown. Each step names the next by string, so renaming any of these methods breaks
 * the chain.
 */
using UnityEngine;

public class BattleLosingScene : BattleOverSceneBase {

	private GameObject princessAngryAnim;
	private float cameraPosX;
	private float cameraPosY;
	
	private float rotateTime = 0.2f;
	private float moveTime = 2.2f;
	
	private float cameraSize = 1.6f;
	private float cameraOffsetY = 0.72f;
	
	private void Init(){

		// Gravity is switched off and the rigidbody put to sleep so that physics does not pull
		// against the iTween moves that follow.
		princess.transform.localPosition += new Vector3(0,0,-1.5f);
		princess.isUseGravity = false;
		princess.rigidbody.Sleep();
		princess.SetBodyDirection(Role.Direction.Front);

		// The camera target is the queen raised by cameraOffsetY; for a queen at y = 1 the camera
		// aims at y = 1.72.
		cameraPosX = princess.x;
		cameraPosY = princess.y + cameraOffsetY;

		princessAngryAnim = GameObject.Instantiate(Resources.Load("Prefab/BattleAssets/QueenAngry")) as GameObject;
		// Parenting the effect to the queen keeps it 0.8 above her while she moves; it stays
		// inactive until the pose starts.
		princessAngryAnim.transform.parent = princess.transform;
		princessAngryAnim.transform.localPosition = new Vector3(0,0.8f,0);
		princessAngryAnim.SetActive(false);

		if(sceneVo.curSceneObject != null){
			SetSceneObject(sceneVo.curSceneObject);
		}
	}

	private void StartCameraAction(){
		float camMoveTime = 0.8f;
		// The 0.6 s zoom ends before the 0.8 s move, so only the move carries the completion
		// callback that continues the sequence.
		float sizeTime = 0.6f;
		
		// Stopping running camera tweens first keeps earlier tweens from fighting the new size and
		// position targets.
		gameCamera.StopTween();
		gameCamera.StartSizeTo(cameraSize, sizeTime, null, iTween.EaseType.linear);
		iTween.MoveTo(gameCamera.gameObject,
		              iTween.Hash("x", cameraPosX, "y" , cameraPosY, "time" , camMoveTime ,"onCompleteTarget" , gameObject, "onComplete" , "OnCameraMoveOver" , "easeType" , iTween.EaseType.easeInOutQuint)
		              );
	}

	private void OnCameraMoveOver(){
		Debug.Log("Battle Losing >>>>>>>>>>>> OnCameraMoveOver");
		Invoke("OnCameraGetPos",0.5f);
	}

	private void OnCameraGetPos(){
		
		PlayLosingSound();

		// The returned pose length drives two steps: the effect is destroyed when the pose ends,
		// and the turn waits that long before starting.
		float queenPoseTime = princess.PlayAnimation("Lose");

		princessAngryAnim.gameObject.SetActive(true);
		Invoke("HideQueenAnim",queenPoseTime);

		iTween.RotateTo (princess.bodyObject, 
		                 iTween.Hash("time", rotateTime,
		            		"delay", queenPoseTime,
		            		"y",90f,
		            		"oncompletetarget", gameObject,
		            		"oncomplete", "OnQueenRoteToLeft",
		            		"easetype", iTween.EaseType.linear
		            		)
		                 );
	}

	private void HideQueenAnim(){
		// The effect is destroyed rather than hidden, and the field is cleared so no stale
		// reference remains.
		GameObject.Destroy(princessAngryAnim);
		princessAngryAnim = null;
	}

	private void OnQueenRoteToLeft(){

		princess.PlayAnimation("Walk");

		// The walk runs for 2.2 s at constant speed, and its completion ends the scene.
		iTween.MoveTo(princess.gameObject,
		              iTween.Hash( "time", moveTime,
		            "x", -20f, 
		            "oncompletetarget", gameObject,
		            "oncomplete", "OnQueenGetEndPos",
		            "easetype", iTween.EaseType.linear)
		              );
	}

	private void OnQueenGetEndPos(){

		// Any tweens left on the queen are stopped and her body is put back to sleep before
		// control leaves the scene.
		iTween.Stop(princess.gameObject);
		princess.rigidbody.Sleep();

		// The callback must run before Dispose, because Dispose clears onComplete together with
		// the scene data.
		if(onComplete != null) {
			onComplete();
		}
		
		Dispose();
		
		// Only this component is removed; the queen and the camera stay in the scene.
		GameObject.Destroy(this);
	}

	private void PlayLosingSound(){
		AudioController.Instance.CloseMusic();
		AudioController.Instance.AddSound("Battle/02 Lose");
	}

	public override void StartScene (BattleOverSceneVO vo)
	{
		base.StartScene (vo);
		Init();
		StartCameraAction();
	}

}
