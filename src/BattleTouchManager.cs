using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Turns the battle's touches (from FingerGestures) into gestures: a touch that starts on the
/// launcher pulls it; otherwise one finger drags the camera, two fingers pinch it, and a quick
/// flick ends in a swipe. A touch that starts while touchLock is set, or while the role UI is in
/// use, is ignored until every finger is up.
/// </summary>
public class BattleTouchManager : MonoBehaviour
{
	public enum Gesture
	{
		FingerDown,
		FingerUp,
		DragMove,
		PinchStart,
		PinchMove,
		PinchEnd,
		Swipe
	}

	public delegate void OnGestureHandler(Gesture gesture, object param = null);
	public delegate void OnLauncherTouchedHandler();
	public delegate void OnCancelLaunchByConflictHandler();
	public delegate void OnStartDragCameraHandler();
	public delegate void OnDragingCameraHandler(Vector2 fingerPos, Vector2 delta);
	public delegate void OnReleaseCameraHandler();
	public delegate void OnCameraPinchBeginHandler(Vector2 fingerPos1, Vector2 fingerPos2);
	public delegate void OnCameraPinchMoveHandler(float delta);
	public delegate void OnCameraPinchEndHandler();
	public delegate void OnCameraConflictHandler();

	/// <summary>
	/// Swipe parameter (boxed int): the horizontal direction of the flick, 1 right, -1 left, 0 for
	/// a flick that goes mostly up or down.
	/// </summary>
	public OnGestureHandler onGesture;
	public OnLauncherTouchedHandler onLauncherTouched;
	public OnCancelLaunchByConflictHandler onCancelLaunchByConflict;
	public OnStartDragCameraHandler onStartDragCamera;
	public OnDragingCameraHandler onDragingCamera;
	public OnReleaseCameraHandler onReleaseCamera;
	public OnCameraPinchBeginHandler onCameraPinchBegin;
	public OnCameraPinchMoveHandler onCameraPinchMove;
	public OnCameraPinchEndHandler onCameraPinchEnd;
	public OnCameraConflictHandler onCameraConflict;

	/// <summary>
	/// A flick is a touch shorter than SWIPE_TIME seconds that moves at least SWIPE_MIN_RATE of
	/// the screen width.
	/// </summary>
	public const float SWIPE_TIME = 0.3f;
	public const float SWIPE_MIN_RATE = 0.1f;

	public BattleController battleController;
	public GameCamera gameCamera;
	public Launcher launcher;

	public bool touchLock = false;

	private bool _isLauncherTouched = false;
	public bool isLauncherTouched
	{
		get { return _isLauncherTouched; }
	}

	private Dictionary<int, Vector2> fingers = new Dictionary<int, Vector2>();
	private bool isTouching = false;
	private bool isDragging = false;
	private bool isPinching = false;
	private bool wasPinch = false;
	private bool isRoleUIAction = false;
	private float pinchDistance;
	private Vector2 downPos;
	private float downTime;

	public static BattleTouchManager CreateInstance(GameObject host)
	{
		return host.AddComponent<BattleTouchManager>();
	}

	public void Init()
	{
		FingerGestures.OnFingerDown += OnFingerDown;
		FingerGestures.OnFingerMove += OnFingerMove;
		FingerGestures.OnFingerUp += OnFingerUp;
	}

	public void Dispose()
	{
		Destroy(this);
	}

	void OnDestroy()
	{
		FingerGestures.OnFingerDown -= OnFingerDown;
		FingerGestures.OnFingerMove -= OnFingerMove;
		FingerGestures.OnFingerUp -= OnFingerUp;
	}

	/// <summary>
	/// While the role UI is dragged, the battle ignores the touch.
	/// </summary>
	public void OnRoleUIAction(bool isAction)
	{
		isRoleUIAction = isAction;
		if(isAction && isTouching)
		{
			isTouching = false;
			if(isDragging && onReleaseCamera != null)
			{
				onReleaseCamera();
			}
		}
	}

	private void SendGesture(Gesture gesture, object param)
	{
		if(onGesture != null)
		{
			onGesture(gesture, param);
		}
	}

	private void OnFingerDown(int fingerIndex, Vector2 fingerPos)
	{
		bool isFirst = fingers.Count == 0;
		fingers[fingerIndex] = fingerPos;

		if(isFirst)
		{
			isTouching = !touchLock && !isRoleUIAction;
			isDragging = false;
			isPinching = false;
			wasPinch = false;
			_isLauncherTouched = false;
			downPos = fingerPos;
			downTime = Time.realtimeSinceStartup;

			if(!isTouching)
			{
				return;
			}

			if(launcher != null && gameCamera != null
			   && launcher.IsTouchable(gameCamera.camera.ScreenToWorldPoint(new Vector3(fingerPos.x, fingerPos.y, 0))))
			{
				_isLauncherTouched = true;
				launcher.OnTouchBegin(fingerPos);
				if(onLauncherTouched != null)
				{
					onLauncherTouched();
				}
			}
			SendGesture(Gesture.FingerDown, null);
			return;
		}

		if(!isTouching || isPinching || fingers.Count != 2 || touchLock)
		{
			return;
		}

		// A second finger during a pull drops the launch and turns the touch into a pinch.
		if(_isLauncherTouched)
		{
			_isLauncherTouched = false;
			launcher.CancelByConflict();
			if(onCancelLaunchByConflict != null)
			{
				onCancelLaunchByConflict();
			}
			if(onCameraConflict != null)
			{
				onCameraConflict();
			}
		}

		Vector2[] pos = GetTwoFingers();
		isPinching = true;
		pinchDistance = Vector2.Distance(pos[0], pos[1]);
		if(onCameraPinchBegin != null)
		{
			onCameraPinchBegin(pos[0], pos[1]);
		}
		SendGesture(Gesture.PinchStart, null);
	}

	private void OnFingerMove(int fingerIndex, Vector2 fingerPos)
	{
		if(!fingers.ContainsKey(fingerIndex))
		{
			return;
		}
		Vector2 delta = fingerPos - fingers[fingerIndex];
		fingers[fingerIndex] = fingerPos;

		if(!isTouching)
		{
			return;
		}

		if(isPinching)
		{
			if(fingers.Count >= 2 && !touchLock)
			{
				Vector2[] pos = GetTwoFingers();
				float distance = Vector2.Distance(pos[0], pos[1]);
				float pinchDelta = distance - pinchDistance;
				pinchDistance = distance;
				if(onCameraPinchMove != null)
				{
					onCameraPinchMove(pinchDelta);
				}
				SendGesture(Gesture.PinchMove, null);
			}
			return;
		}

		if(wasPinch || fingers.Count > 1)
		{
			return;
		}

		if(_isLauncherTouched)
		{
			launcher.OnTouchMove(fingerPos);
			SendGesture(Gesture.DragMove, null);
			return;
		}

		SendGesture(Gesture.DragMove, null);
		if(touchLock)
		{
			return;
		}
		if(!isDragging)
		{
			isDragging = true;
			if(onStartDragCamera != null)
			{
				onStartDragCamera();
			}
		}
		if(onDragingCamera != null)
		{
			onDragingCamera(fingerPos, delta);
		}
	}

	private void OnFingerUp(int fingerIndex, Vector2 fingerPos, float timeHeldDown)
	{
		if(!fingers.ContainsKey(fingerIndex))
		{
			return;
		}
		fingers.Remove(fingerIndex);

		if(!isTouching)
		{
			return;
		}

		if(isPinching || wasPinch)
		{
			if(isPinching && fingers.Count < 2)
			{
				isPinching = false;
				wasPinch = true;
				if(onCameraPinchEnd != null)
				{
					onCameraPinchEnd();
				}
				SendGesture(Gesture.PinchEnd, null);
			}
			// The touch ends with the last finger; a finger left after a pinch drags nothing.
			if(fingers.Count == 0)
			{
				isTouching = false;
				if(onReleaseCamera != null)
				{
					onReleaseCamera();
				}
				SendGesture(Gesture.FingerUp, null);
			}
			return;
		}

		if(fingers.Count > 0)
		{
			return;
		}
		isTouching = false;

		// The launcher settles first, so the FingerUp listener sees it launched or cancelled.
		if(_isLauncherTouched)
		{
			_isLauncherTouched = false;
			launcher.OnTouchEnd();
			SendGesture(Gesture.FingerUp, null);
			return;
		}

		if(onReleaseCamera != null)
		{
			onReleaseCamera();
		}
		SendGesture(Gesture.FingerUp, null);

		Vector2 move = fingerPos - downPos;
		if(isDragging && Time.realtimeSinceStartup - downTime <= SWIPE_TIME && move.magnitude >= Screen.width * SWIPE_MIN_RATE)
		{
			int dir = 0;
			if(Mathf.Abs(move.x) > Mathf.Abs(move.y))
			{
				dir = move.x > 0 ? 1 : -1;
			}
			SendGesture(Gesture.Swipe, dir);
		}
	}

	private Vector2[] GetTwoFingers()
	{
		Vector2[] pos = new Vector2[2];
		int i = 0;
		foreach(Vector2 p in fingers.Values)
		{
			if(i < 2)
			{
				pos[i] = p;
			}
			i++;
		}
		return pos;
	}
}
