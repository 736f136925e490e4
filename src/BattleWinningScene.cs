/*
 * Plays the victory sequence. Init resets the queen to her battle start position and snaps her to
 * the ground three units to one side. It then lines the heroes up beside her on alternating sides,
 * starts the camera zoom and move, and schedules the win sound 0.6 s later, independent of the
 * camera. Once the camera arrives and a half-second passes, the queen and every hero play "Win"
 * and the happy effect shows for the length of her pose. After a fixed poseTime of 4 s,
 * OnAllComplete fires the callback and tears the scene down.
 */
using UnityEngine;

public class BattleWinningScene : BattleOverSceneBase {

	public const string HAPPY_EFFECT_PATH = "Prefab/BattleAssets/QueenHappy";

	private int totalNum;
	private GameObject princessHappyAnim;
	private float cameraPosX;
	private float cameraPosY;
	
	private float posGap = 0.6f;

	private float poseTime = 4f;
	private float offsetX = -3;
	
	private float cameraSize = 1.6f;
	private float cameraOffsetY = 0.64f;

	public override void StartScene(BattleOverSceneVO vo){
		base.StartScene(vo);
		Init();
	}
	
	private void Init(){
		// Her local position is reset first, so the ground search starts from her battle start
		// point rather than wherever the fight left her.
		princess.transform.localPosition = princess.battleStartPos;
		Vector3 pos = GetCenterPos(princess.transform.position);
		
		princess.SetBodyDirection(Role.Direction.Front);
		princess.transform.position = pos;

		princessHappyAnim = GameObject.Instantiate(Resources.Load(HAPPY_EFFECT_PATH)) as GameObject;
		princessHappyAnim.transform.parent = princess.transform;
		princessHappyAnim.transform.localPosition = new Vector3(0,0.8f,0);
		princessHappyAnim.SetActive(false);
		
		InitAllUnitPosition();
		
		if(sceneVo.curSceneObject != null){
			SetSceneObject(sceneVo.curSceneObject);
		}
		
		StartCameraAction();
		
		// invoke and delay call win sound
		Invoke("PlayWinningSound",0.6f);
	}

	private Vector3 GetCenterPos(Vector3 pos){
		// The ray starts offsetX (-3) along world x from the given point and casts 100 units down.
		// The first hit tagged "ground" in the returned array gives the position. With no such hit
		// the result is Vector3.zero, which puts the queen at the world origin.
		Vector3 cPos = pos + new Vector3(offsetX,0,0);
		RaycastHit[] hits = Physics.RaycastAll(cPos,Vector3.down,100.0f);
		
		for(int i=0,count=hits.Length;i<count;i++){
			
			RaycastHit hit = hits[i];
			
			if(hit.transform.tag == "ground"){
				return hit.point;
			}
		}
		
		return Vector3.zero;
	}

	private void InitAllUnitPosition(){
		
		princess.SetState(QueenActFSM.States.Avatar);
		
		// The camera target is read after placement, so it follows the snapped position, raised by
		// 0.64.
		cameraPosX = princess.x;
		cameraPosY = princess.y + cameraOffsetY;
		
		int i = 0;
		totalNum = heroList.Count;
		
		for(;i<totalNum;i++){
			
			int n = 1;
			// Slot n alternates sides and grows outward: i = 0 gives k = 1 and n = -1, i = 1 gives
			// n = 1, i = 2 gives n = -2, and i = 3 gives n = 2. With posGap 0.6 the heroes stand
			// at -0.6, 0.6, -1.2 and 1.2 from the queen, and n is never 0, so no hero stands on
			// her.
			int k = i + 1;
			if(k%2!=0){
				n = -(k+1)/2;
			}
			else{
				n = k/2;
			}
		
			GameObject go = heroList[i];
			go.SetActive(true);
			
			float fx = princess.localx + n*posGap;
			float fy = princess.localy;
			// Heroes sit one unit further along local z than the queen.
			float fz = princess.localz + 1f;
			
			Hero hero = go.GetComponent<Hero>();
			
			// Each hero's status UI is hidden, physics is stopped and the body offset is zeroed,
			// so the pose is not disturbed by battle leftovers.
			hero.stateUI.Hide();
			hero.SetState(HeroActFSM.States.Avatar);
			hero.isUsingGravity = false;
			hero.rigidbody.Sleep();
			hero.turnFSM.CurrentState = UnitTurnFSM.States.Standby;
			hero.bodyObject.transform.localPosition = Vector3.zero;
			
			hero.transform.localPosition = new Vector3(fx,fy,fz);
			
			hero.PlayAnimation("Idle");
			hero.SetBodyDirection(Role.Direction.Front);
			
		}
	}

	private void StartCameraAction(){
		
		float camMoveTime = 0.8f;
		float sizeTime = 0.5f;
		
		gameCamera.StopTween();
		gameCamera.StartSizeTo(cameraSize, sizeTime, null, iTween.EaseType.linear);
		iTween.MoveTo(gameCamera.gameObject,
		              iTween.Hash(	"x", cameraPosX, 
		            			"y" , cameraPosY, 
		            			"time" , camMoveTime ,
		            			"onCompleteTarget" , gameObject, 
		            			"onComplete" , "OnCameraMoveOver" ,
		            			"easeType" , iTween.EaseType.easeInOutQuint)
		              );
		
	}
	
	private void OnCameraMoveOver(){
		Debug.Log("Battle Win >>>>>>>>>>>> OnCameraMoveOver");
		Invoke("OnCameraReady",0.5f);
	}
	
	private void OnCameraReady(){
		// play win animation
		float queenPoseTime = princess.PlayAnimation("Win");

		princessHappyAnim.SetActive(true);

		Invoke("HideQueenAnim",queenPoseTime);
		
		// totalNum comes from InitAllUnitPosition, so this loop covers the same heroes that were
		// placed.
		for(int i=0;i<totalNum;i++){
			GameObject go = heroList[i];
			Hero hero = go.GetComponent<Hero>();
			hero.PlayAnimation("Win");
		}
		
		// The end of the scene is timed by the fixed poseTime, not by the queen's pose length.
		Invoke("OnAllComplete",poseTime);
	}

	private void HideQueenAnim(){
		GameObject.Destroy(princessHappyAnim);
		princessHappyAnim = null;
	}

	private void OnAllComplete(){
		
		if(onComplete != null) {
			onComplete();
		}
		
		Dispose();
		
		// Only this component is destroyed; the placed heroes and the queen stay as they are.
		GameObject.Destroy(this);
	}

	private void PlayWinningSound(){
		AudioController.Instance.CloseMusic();
		AudioController.Instance.AddSound("Battle/01 Win");
	}

}
