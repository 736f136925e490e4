/*
 * Slides from the current battle scene to the next one. MoveToNextBattle stores the two scenes,
 * the camera target and a callback, runs Init, then starts the tweens through Invoke after 0.01
 * seconds. Init places the next scene FGWidth to the right and lines its layers B1 to B4 and BG up
 * after the current scene's layers; StartMoveToPos then tweens the camera, both scenes and every
 * found layer over moveTime. When that time elapses, OnMoveComplete hands the camera to the next
 * scene, calls onComplete and disposes the current scene and this component.
 */
using UnityEngine;

public class NextBattleTweener : UBehaviour {

	public Vector3 cameraPos;
	public GameObject currentBattleObject;
	public GameObject nextBattleObject;

	public float FGWidth = 50f;
	public float FGoffsetX = 5f;
	public float moveTime = 1f;

	private GameCamera gameCamera;

	public delegate void OnCompleteDelegate();
	public OnCompleteDelegate onComplete;
	

	float cB1_toX, cB2_toX, cB3_toX, cB4_toX, cBG_toX;
	float nB1_toX, nB2_toX, nB3_toX , nB4_toX, nBG_toX;
	Transform cB1, cB2, cB3, cB4, cBG;
	Transform nB1, nB2, nB3, nB4, nBG;

	iTween.EaseType easeType;

	public void MoveToNextBattle(GameObject curBattle, GameObject nextBattle, Vector3 pos, OnCompleteDelegate callback)  {
		onComplete		= callback;
		currentBattleObject = curBattle;
		nextBattleObject	= nextBattle;
		cameraPos			= pos;
		Init();
		Invoke("StartMoveToPos", .01f);
	}

	void Init() {
		gameCamera = GameCamera.Instance;
		gameCamera.RunScene(null);
		gameCamera.StopTrackTarget();

		easeType = iTween.EaseType.easeInOutQuint;
		// Overrides any inspector value, so every transition lasts 1.2 seconds.
		moveTime = 1.2f;

		currentBattleObject.transform.position		= Vector3.zero;
		nextBattleObject.transform.position 		= new Vector3(FGWidth, 0, 0);

		float bgOffsetX = 0.15720902f;

		// Tweening toX
		nB1_toX = gameCamera.GetLayerOffestX(47.686737f, cameraPos.x) - bgOffsetX;
		nB2_toX = gameCamera.GetLayerOffestX(48.94441f, cameraPos.x) - bgOffsetX;
		nB3_toX = gameCamera.GetLayerOffestX(50.20208f, cameraPos.x) - bgOffsetX;
		nB4_toX = gameCamera.GetLayerOffestX(51.485954f, cameraPos.x) - bgOffsetX;
		nBG_toX = gameCamera.GetLayerOffestX(53.66068f, cameraPos.x) - bgOffsetX;
		// Each current layer ends at its next-layer target shifted by FGWidth minus that layer's
		// constant, e.g. B1 with FGWidth 50 ends 2.313263 to the right of nB1_toX.
		cB1_toX = nB1_toX + FGWidth - 47.686737f;
		cB2_toX = nB2_toX + FGWidth - 48.94441f;
		cB3_toX = nB3_toX + FGWidth - 50.20208f;
		cB4_toX = nB4_toX + FGWidth - 51.485954f;
		cBG_toX = nBG_toX + FGWidth - 53.66068f;

		// Current Battle
		cB1 = currentBattleObject.transform.FindChild("B1");
		cB2 = currentBattleObject.transform.FindChild("B2");
		cB3 = currentBattleObject.transform.FindChild("B3");
		cB4 = currentBattleObject.transform.FindChild("B4");
		cBG = currentBattleObject.transform.FindChild("BG");

		// Next Battle
		nB1 = nextBattleObject.transform.FindChild("B1");
		nB2 = nextBattleObject.transform.FindChild("B2");
		nB3 = nextBattleObject.transform.FindChild("B3");
		nB4 = nextBattleObject.transform.FindChild("B4");
		nBG = nextBattleObject.transform.FindChild("BG");

		// A next layer whose current counterpart is missing is placed at x 0.
		float nextB1PosX = 0, nextB2PosX = 0, nextB3PosX = 0, nextB4PosX = 0, nextBGPosX = 0;

		if (cB1 != null) nextB1PosX = cB1.position.x + 47.686737f - bgOffsetX;
		if (cB2 != null) nextB2PosX = cB2.position.x + 48.94441f - bgOffsetX;
		if (cB3 != null) nextB3PosX = cB3.position.x + 50.20208f - bgOffsetX;
		if (cB4 != null) nextB4PosX = cB4.position.x + 51.485954f - bgOffsetX;
		if (cBG != null) nextBGPosX = cBG.position.x + 53.66068f - bgOffsetX;

		if (nB1 != null) SetObjectX(nB1.gameObject, nextB1PosX);
		if (nB2 != null) SetObjectX(nB2.gameObject, nextB2PosX);
		if (nB3 != null) SetObjectX(nB3.gameObject, nextB3PosX);
		if (nB4 != null) SetObjectX(nB4.gameObject, nextB4PosX);
		if (nBG != null) SetObjectX(nBG.gameObject, nextBGPosX);

		// Stops any camera tween still running before the new ones start.
		iTween.Stop(gameCamera.gameObject);
	}

	void SetObjectX(GameObject obj, float x) {
		float y = obj.transform.position.y;
		float z = obj.transform.position.z;
		obj.transform.position	= new Vector3(x, y, z);
	}

	void StartMoveToPos() {
		// With the default FGWidth of 50, both scenes move the same 50 units left.
		float backPos	= -50;
		float nextPos	= 0;

		iTween.MoveTo(gameCamera.gameObject, iTween.Hash("x", cameraPos.x, "y", cameraPos.y, "time", moveTime));

		SetBGLayerTweening(cB1, cB1_toX, moveTime);
		SetBGLayerTweening(cB2, cB2_toX, moveTime);
		SetBGLayerTweening(cB3, cB3_toX, moveTime);
		SetBGLayerTweening(cB4, cB4_toX, moveTime);
		SetBGLayerTweening(cBG, cBG_toX, moveTime);

		SetBGLayerTweening(nB1, nB1_toX, moveTime);
		SetBGLayerTweening(nB2, nB2_toX, moveTime);
		SetBGLayerTweening(nB3, nB3_toX, moveTime);
		SetBGLayerTweening(nB4, nB4_toX, moveTime);
		SetBGLayerTweening(nBG, nBG_toX, moveTime);

		iTween.MoveTo(currentBattleObject, iTween.Hash("x", backPos, "time", moveTime, "easetype", easeType));
		iTween.MoveTo(nextBattleObject, iTween.Hash("x", nextPos, "time", moveTime, "easetype", easeType));

		// Uses the same duration as the tweens, so completion fires as they end.
		Invoke("OnMoveComplete", moveTime);

		// 相機拉近
		gameCamera.StartSizeTo(gameCamera.userSetSize, moveTime, null, iTween.EaseType.linear);
	}

	void OnMoveComplete() {
		Debug.Log(">>>>>>> On Next Battle Move Complete");
		gameCamera.RunScene(nextBattleObject);

		if (onComplete != null)
			onComplete();

		// Runs after onComplete, so the callback still sees the current scene alive.
		Dispose();
	}

	void SetBGLayerTweening(Transform layer, float toX, float time) {
		if(layer != null) {
			// toX is local to the layer's parent, unlike the world x that SetObjectX writes.
			iTween.MoveTo(layer.gameObject, iTween.Hash("x", toX, "time", time, "islocal", true, "easetype", easeType));
		}
	}

	public void Dispose() {
		cB1 = null;
		cB2 = null;
		cB3 = null;
		cB4 = null;
		cBG = null;

		nB1 = null;
		nB2 = null;
		nB3 = null;
		nB4 = null;
		nBG = null;

		currentBattleObject.SetActive(false);
		Destroy(currentBattleObject);

		// This component removes itself, so each transition needs a new instance.
		Destroy(this);

		Resources.UnloadUnusedAssets();
	}
}
