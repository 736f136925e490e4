/*
 * Drives an orthographic battle camera through a small state machine. Drag and pinch input from a
 * bound BattleTouchManager, iTween position and size tweens, and per-frame coroutines that follow,
 * lock onto or launch-follow a unit all move the camera and change its orthographic size. Most
 * moves pass through GetPosWithPath or the MoveBoundBox clamp, which keep the camera on a sloped
 * line between two bind points and inside world bounds that depend on the current size. After a
 * move, SetAllLayers shifts the background layers sideways for parallax. InitBindPoint should run
 * before path-based moves, because the line's slope and intercept stay zero until it does.
 */
using System;
using System.Collections;
using UnityEngine;

public class GameCamera : UBehaviour
{
    /// <summary>
    /// Holds the clamp rectangle for camera centres as static state shared by every caller. Each
    /// query recomputes it from the size it is given, so the fields always reflect the last size
    /// passed in.
    /// </summary>
    private class MoveBoundBox
    {
        public static float xMin;

        public static float xMax;

        public static float yMin;

        public static float yMax;

        /// <summary>
        /// True only when the horizontal range is non-empty, meaning xMax is greater than xMin once
        /// both gaps are applied.
        /// </summary>
        public static bool dragEnabled;

        /// <summary>
        /// The gaps narrow the range unevenly, one unit from the left and five from the right.
        /// Dragging therefore needs xLimit above 3, which at 16:9 means a size below about 9.37.
        /// </summary>
        public static float LeftGap = 1f;

        public static float RightGap = 5f;

        public static void UpdateBoundBySize(float size)
        {
            // Worked example: at size 5 on a 16:9 screen (rate about 1.778), xLimit =
            // 19.651 - 8.889 = 10.762, so xMin = -9.762 and xMax = 5.762.
            float xLimit = 19.651127f - size * GameCamera.ScreenRate;
            GameCamera.MoveBoundBox.xMin = -xLimit + GameCamera.MoveBoundBox.LeftGap;
            GameCamera.MoveBoundBox.xMax = xLimit - GameCamera.MoveBoundBox.RightGap;
            // Keeps the whole view, size above and below the centre, between BoundBottom and
            // BoundTop. With 10 and -13.5 the range turns inverted once size exceeds 11.75,
            // because yMin then passes yMax.
            GameCamera.MoveBoundBox.yMax = GameCamera.BoundTop - size;
            GameCamera.MoveBoundBox.yMin = GameCamera.BoundBottom + size;
            GameCamera.MoveBoundBox.dragEnabled = false;
            if (GameCamera.MoveBoundBox.xMax > GameCamera.MoveBoundBox.xMin)
            {
                GameCamera.MoveBoundBox.dragEnabled = true;
            }
        }

        /// <summary>
        /// Recomputes the box for the given size, then clamps each axis on its own. z is always set
        /// to CAMERA_Z, whatever the input was.
        /// </summary>
        public static Vector3 GetFixedPos(float fx, float fy, float size)
        {
            GameCamera.MoveBoundBox.UpdateBoundBySize(size);
            if (GameCamera.MoveBoundBox.dragEnabled)
            {
                if (fx < GameCamera.MoveBoundBox.xMin)
                {
                    fx = GameCamera.MoveBoundBox.xMin;
                }
                else if (fx > GameCamera.MoveBoundBox.xMax)
                {
                    fx = GameCamera.MoveBoundBox.xMax;
                }
            }
            else
            {
                // When the view is too wide for any sideways movement, x is pinned to xMin rather
                // than clamped, so every input maps to the same x.
                fx = GameCamera.MoveBoundBox.xMin;
            }
            // Vertical clamping has no enabled flag. If the range is inverted, values below yMin
            // go to yMin and all others go to yMax.
            if (fy < GameCamera.MoveBoundBox.yMin)
            {
                fy = GameCamera.MoveBoundBox.yMin;
            }
            else if (fy > GameCamera.MoveBoundBox.yMax)
            {
                fy = GameCamera.MoveBoundBox.yMax;
            }
            return new Vector3(fx, fy, GameCamera.CAMERA_Z);
        }
    }

    /// <summary>
    /// Axis-aligned rectangle in world units with y growing upward. The constructor takes the top
    /// edge and gets bottom by subtracting height, so x and y duplicate left and top.
    /// </summary>
    public class CameraRect
    {
        public float x;

        public float y;

        public float width;

        public float height;

        public float top;

        public float bottom;

        public float left;

        public float right;

        public CameraRect(float left, float top, float width, float height)
        {
            this.x = left;
            this.y = top;
            this.width = width;
            this.height = height;
            this.top = top;
            this.left = left;
            this.bottom = top - height;
            this.right = left + width;
        }

        /// <summary>
        /// Edges are inclusive, so a point exactly on the border counts as inside.
        /// </summary>
        public bool Contains(float x, float y)
        {
            return x >= this.left && x <= this.right && y >= this.bottom && y <= this.top;
        }
    }

    /// <summary>
    /// Current camera mode. Touch handlers and the Start and Stop methods read it to decide whether
    /// they may act; for example, a drag can only begin from Idle.
    /// </summary>
    public enum State
    {
        Idle,
        Drag,
        Pinch,
        AutoScale,
        AutoMove,
        Launching,
        TweenMove,
        FollowUnit,
        FollowLaunching,
        LockonUnit,
        EventMove
    }

    public delegate void OnTweenEndDelegate();

    public delegate void OnAtBindLDelegate();

    public delegate void OnFollowingTargetEndDelegate(GameObject target);

    public delegate void OnStopLaunchOverHandler();

    /// <summary>
    /// Vertical world limits for the visible area. Both MoveBoundBox and the bottom clamp in
    /// GetPosWithPath use them.
    /// </summary>
    public const float BoundTop = 10f;

    public const float BoundBottom = -13.5f;

    /// <summary>
    /// Size change produced by a pinch delta equal to pinchDeltaMax; see SetPinchZoomTarget.
    /// </summary>
    public const float ZOOM_INC = 5f;

    /// <summary>
    /// Fixed depth for every camera position this class writes.
    /// </summary>
    public const float CAMERA_Z = -100f;

    public const float CAMERA_FAR = 200f;

    public const float CAMERA_NEAR = -10f;

    /// <summary>
    /// Read from Config when the object is constructed and read again in Init through
    /// InitSizeBound, so Config values set in between are picked up.
    /// </summary>
    public float SIZE_MAX = Config.CameraSizeMax;

    public float SIZE_MIN = Config.CameraSizeMin;

    /// <summary>
    /// Cache of the Unity camera's orthographicSize. The cameraSize getter reads the camera again
    /// on every get, so this field is never the source of truth.
    /// </summary>
    private float _cameraSize;

    /// <summary>
    /// Refreshed only when ScreenRate is read. StopLaunchScale reads this field directly, so it
    /// sees the ratio from the last ScreenRate access.
    /// </summary>
    private static float screenRate;

    private GameObject tapTarget;

    /// <summary>
    /// Update compares this against the current screen width to notice width changes.
    /// </summary>
    private int lastScreenWidth;

    private Vector3 targetPosition;

    private float zoomUpdateInc;

    private Vector3 moveUpdateInc;

    private float moveDisSet;

    private float moveDisTotal;

    private Vector3 moveLastPos;

    /// <summary>
    /// The size the player chose by pinching, written on every frame of OnPinchUpdate. The overload
    /// of ReturnToBindPosL that takes no size returns to it.
    /// </summary>
    public float userSetSize;

    private float newZoomSize;

    private Vector3 newZoomPos;

    /// <summary>
    /// The pinch delta that maps to a full ZOOM_INC change in size.
    /// </summary>
    private float pinchDeltaMax = 100f;

    /// <summary>
    /// Offset from the zoom centre to the camera for each unit of size. Multiplying it by a new
    /// size places the camera so the centre point keeps its place on screen.
    /// </summary>
    private Vector3 launchZoomFactor;

    private Vector3 launchZoomCenterPos;

    private float pinchStartSize;

    private Vector3 pinchStartPos;

    /// <summary>
    /// World offset from the camera to the finger midpoint, taken when the pinch starts.
    /// </summary>
    private Vector2 pinchZoomOffset;

    private float pinchDelta;

    private bool isOnPinchUpdate;

    private float updateTime;

    /// <summary>
    /// Copied from autoCheckXRange on every StartMoveTo, so OnMoveUpdata knows whether to end the
    /// tween at the edge of the x range.
    /// </summary>
    private bool isCheckXRangWhenTweening;

    private bool isOnSizeUpdate;

    private bool touchLock;

    public GameCamera.State state;

    private GameObject targetSceneObject;

    /// <summary>
    /// Layer transforms found by name in RunScene. Any of B1 to B4 and BG may be null, and
    /// SetAllLayers skips those.
    /// </summary>
    private Transform B1;

    private Transform B2;

    private Transform B3;

    private Transform B4;

    private Transform BG;

    private Transform FG;

    /// <summary>
    /// The last horizontal range computed by GetXOffset or CheckCameraPositionX. Both overwrite it,
    /// so it reflects whichever ran last.
    /// </summary>
    private float minX;

    private float maxX;

    private int zoomModeFilterMax = 5;

    /// <summary>
    /// Set by InitBindPoint. launchPoint is the hero position, and the two bind points are the ends
    /// of the camera path line.
    /// </summary>
    public Vector3 launchPoint;

    public Vector3 bindPointL;

    public Vector3 bindPointR;

    /// <summary>
    /// Slope and intercept of the line through bindPointL and bindPointR, so y = bindParamK * x +
    /// bindParamB. GetDragPos evaluates this line.
    /// </summary>
    private float bindParamK;

    private float bindParamB;

    /// <summary>
    /// How far the hero sits above bindPointL for each unit of camera size, measured when
    /// InitBindPoint runs. GetPosWithPath uses it to shift the path offset as the size changes.
    /// </summary>
    private float scaleBottomRate;

    /// <summary>
    /// Bounds passed in by the caller. The follow coroutines read x as left, y as right, z as top
    /// and w as bottom.
    /// </summary>
    private Vector4 actionUnitBound;

    /// <summary>
    /// Target of whichever follow coroutine is running. The coroutines loop while it is non-null,
    /// so clearing it ends them on their next frame.
    /// </summary>
    public GameObject currentFollwingUnit;

    private GameCamera.CameraRect cameraRect;

    public GameCamera.OnTweenEndDelegate onMoveToEnd;

    public GameCamera.OnTweenEndDelegate onSizeToEnd;

    public GameCamera.OnTweenEndDelegate onSetPosAndSizeEnd;

    public GameCamera.OnFollowingTargetEndDelegate onFollowingTargetEnd;

    public GameCamera.OnAtBindLDelegate onAtBindL;

    public GameCamera.OnStopLaunchOverHandler onStopLaunchOver;

    /// <summary>
    /// -1 means no launch zoom is in progress. When LaunchScaleCameraSize sees -1, it records fresh
    /// start values.
    /// </summary>
    private float launchZoomStartScale = -1f;

    private BattleTouchManager touchManager;

    private float launchZoomLastScale;

    private float launchZoomStartSize;

    private Vector3 launchZoomStartPos;

    /// <summary>
    /// World x that the view's left edge may not pass during a launch zoom.
    /// </summary>
    private float launchLeftLimit = -25f;

    /// <summary>
    /// Looks the component up on the global camera and adds one if it is missing, so the first read
    /// can create it. Returns null only when Global.GameCamera is null.
    /// </summary>
    public static GameCamera Instance
    {
        get
        {
            GameCamera result;
            if (Global.GameCamera == null)
            {
                result = null;
            }
            else
            {
                GameCamera gameCamera = Global.GameCamera.GetComponent<GameCamera>();
                if (gameCamera == null)
                {
                    gameCamera = Global.GameCamera.gameObject.AddComponent<GameCamera>();
                }
                result = gameCamera;
            }
            return result;
        }
    }

    /// <summary>
    /// Reads and writes go straight to the global camera's orthographicSize, so tweens, coroutines
    /// and pinching all change the real camera directly.
    /// </summary>
    public float cameraSize
    {
        get
        {
            this._cameraSize = Global.GameCamera.orthographicSize;
            return this._cameraSize;
        }
        set
        {
            this._cameraSize = value;
            Global.GameCamera.orthographicSize = this._cameraSize;
        }
    }

    /// <summary>
    /// Width divided by height, read from Screen on every access. For example, 1920 by 1080 gives
    /// about 1.778.
    /// </summary>
    public static float ScreenRate
    {
        get
        {
            GameCamera.screenRate = (float)Screen.width / (float)Screen.height;
            return GameCamera.screenRate;
        }
    }

    /// <summary>
    /// Each read also recomputes the shared MoveBoundBox for the current size.
    /// </summary>
    public bool isDraggable
    {
        get
        {
            return this.CheckDragAvailable(this.cameraSize);
        }
    }

    /// <summary>
    /// A new value is stored only when it differs from the current one. Within this class, only the
    /// getter reads touchLock.
    /// </summary>
    public bool TouchLock
    {
        get
        {
            return this.touchLock;
        }
        set
        {
            if (this.touchLock != value)
            {
                this.touchLock = value;
                if (!this.touchLock)
                {
                    Debug.Log(">>>>>>>>>>>>>>>> Camera UnLock");
                }
            }
        }
    }

    /// <summary>
    /// Starts at the smallest size and records it as the user's size. It also subscribes Stop to
    /// the stage_over event, which clears the scene reference and stops tweens.
    /// </summary>
    private void Start()
    {
        this.cameraSize = this.SIZE_MIN;
        this.userSetSize = this.cameraSize;
        this.lastScreenWidth = Screen.width;
        this.AddListener("stage_over", new UBehaviour.eventCallback(this.Stop));
        GameCamera.MoveBoundBox.UpdateBoundBySize(this.cameraSize);
    }

    /// <summary>
    /// Acts only once RunScene has a scene. A changed width alters ScreenRate, and with it the
    /// allowed x range and the layer offsets, so both are recomputed.
    /// </summary>
    private void Update()
    {
        if (this.targetSceneObject != null && Screen.width != this.lastScreenWidth)
        {
            this.CheckCameraPositionX();
            this.SetAllLayers();
            this.lastScreenWidth = Screen.width;
        }
    }

    /// <summary>
    /// Precomputes the path line through the two bind points. Example: left (0,0) and right (10,2)
    /// give K = 0.2 and B = (10*0 - 0*2)/10 = 0. If both points share the same x, the divisions are
    /// by zero.
    /// </summary>
    public void InitBindPoint(Vector3 leftPos, Vector3 rightPos, Vector3 heroPos)
    {
        this.launchPoint = heroPos;
        this.bindPointL = leftPos;
        this.bindPointR = rightPos;
        float leftX = this.bindPointL.x;
        float leftY = this.bindPointL.y;
        float rightX = this.bindPointR.x;
        float rightY = this.bindPointR.y;
        this.bindParamK = (rightY - leftY) / (rightX - leftX);
        this.bindParamB = (rightX * leftY - leftX * rightY) / (rightX - leftX);
        // Uses the size at the moment of the call, so the rate depends on when InitBindPoint runs
        // relative to zooming. Example: hero y 2, bindPointL y -3 and size 5 give a rate of 1.
        this.scaleBottomRate = (this.launchPoint.y - this.bindPointL.y) / this.cameraSize;
    }

    /// <summary>
    /// Reloads the size limits from Config and sets the Unity camera's size and clip planes
    /// directly. This bypasses the cameraSize setter, so _cameraSize is refreshed only on its next
    /// get.
    /// </summary>
    public override void Init()
    {
        base.Init();
        this.InitSizeBound();
        Global.GameCamera.orthographicSize = this.SIZE_MIN;
        Global.GameCamera.farClipPlane = GameCamera.CAMERA_FAR;
        Global.GameCamera.nearClipPlane = GameCamera.CAMERA_NEAR;
    }

    /// <summary>
    /// Stops coroutines and pending Invoke calls before the base cleanup runs.
    /// </summary>
    public override void OnDestroy()
    {
        base.StopAllCoroutines();
        base.CancelInvoke();
        base.OnDestroy();
    }

    private void InitSizeBound()
    {
        this.SIZE_MAX = Config.CameraSizeMax;
        this.SIZE_MIN = Config.CameraSizeMin;
    }

    /// <summary>
    /// Caches the layer transforms by child name. B1 to B4 and BG may be missing, but the result
    /// for Battle/FG is dereferenced at once, so the scene must contain that child.
    /// </summary>
    public void RunScene(GameObject targetScene)
    {
        this.targetSceneObject = targetScene;
        if (this.targetSceneObject != null)
        {
            this.B1 = this.targetSceneObject.transform.FindChild("B1");
            this.B2 = this.targetSceneObject.transform.FindChild("B2");
            this.B3 = this.targetSceneObject.transform.FindChild("B3");
            this.B4 = this.targetSceneObject.transform.FindChild("B4");
            this.BG = this.targetSceneObject.transform.FindChild("BG");
            this.FG = this.targetSceneObject.transform.FindChild("Battle/FG").transform;
            this.SetAllLayers();
        }
    }

    /// <summary>
    /// Drops every scene reference, destroys the scene object, and stops tweens, invokes and
    /// coroutines. state is left as it was.
    /// </summary>
    public void Dispose()
    {
        this.B1 = null;
        this.B2 = null;
        this.B3 = null;
        this.B4 = null;
        this.BG = null;
        this.FG = null;
        this.currentFollwingUnit = null;
        this.tapTarget = null;
        if (this.targetSceneObject != null)
        {
            UnityEngine.Object.Destroy(this.targetSceneObject);
        }
        this.targetSceneObject = null;
        this.StopTween();
        base.CancelInvoke();
        base.StopAllCoroutines();
    }

    /// <summary>
    /// Handler for stage_over. Clearing targetSceneObject stops Update from reacting to width
    /// changes and stops OnMoveUpdata from setting layers. Running coroutines keep going.
    /// </summary>
    public void Stop(object data = null)
    {
        this.targetSceneObject = null;
        this.StopTween();
    }

    /// <summary>
    /// Ends every follow mode. Each Stop method sets state to Idle and clears currentFollwingUnit.
    /// </summary>
    public void Reset()
    {
        this.StopFollowActionUnit();
        this.StopLaunchFollowing();
        this.StopLockonActionUnit();
    }

    /// <summary>
    /// Records the picked object only if it is tagged monster or item. Otherwise the previous
    /// tapTarget stays.
    /// </summary>
    private void CheckTapTarget(Vector2 screenPos)
    {
        GameObject gameObject = InputController.PickObject(screenPos);
        if (gameObject != null)
        {
            if (gameObject.tag == "monster" || gameObject.tag == "item")
            {
                this.tapTarget = gameObject;
            }
        }
    }

    public void StartMoveTo(Vector3 pos, float time, GameCamera.OnTweenEndDelegate callback = null, iTween.EaseType easetype = iTween.EaseType.linear, bool autoCheckXRange = true)
    {
        this.StartMoveTo(pos.x, pos.y, time, callback, easetype, autoCheckXRange);
    }

    /// <summary>
    /// Passes NaN for y, which the main overload treats as "leave y alone" by leaving y out of the
    /// tween arguments.
    /// </summary>
    public void StartMoveTo(float x, float time, GameCamera.OnTweenEndDelegate callback = null, bool autoCheckXRange = true)
    {
        this.StartMoveTo(x, float.NaN, time, callback, iTween.EaseType.linear, autoCheckXRange);
    }

    /// <summary>
    /// Stops every iTween on this object first, size tweens included, so a new move cancels a size
    /// tween that started earlier.
    /// </summary>
    public void StartMoveTo(float x, float y, float time, GameCamera.OnTweenEndDelegate callback = null, iTween.EaseType easeType = iTween.EaseType.linear, bool autoCheckXRange = true)
    {
        this.StopTween();
        this.onMoveToEnd = callback;
        this.state = GameCamera.State.TweenMove;
        this.isCheckXRangWhenTweening = autoCheckXRange;
        Hashtable hashtable = new Hashtable();
        hashtable.Add("x", x);
        if (!float.IsNaN(y))
        {
            hashtable.Add("y", y);
        }
        hashtable.Add("time", time);
        hashtable.Add("easeType", easeType);
        // iTween calls these methods by name on this object, once per tween frame and once at the
        // end.
        hashtable.Add("onUpdate", "OnMoveUpdata");
        hashtable.Add("onComplete", "OnMoveComplete");
        iTween.MoveTo(base.gameObject, hashtable);
    }

    public void StopTween()
    {
        iTween.Stop(base.gameObject);
    }

    /// <summary>
    /// Runs on every tween frame. With range checking on, the first frame the camera leaves the
    /// allowed x range, CheckCameraPositionX snaps it back and the tween ends early through
    /// OnMoveComplete.
    /// </summary>
    private void OnMoveUpdata()
    {
        if (this.targetSceneObject != null)
        {
            this.SetAllLayers();
        }
        if (this.isCheckXRangWhenTweening)
        {
            int clampSide = this.CheckCameraPositionX();
            if (clampSide != 0)
            {
                Debug.Log("==========>Camera Auto Move Out Range: [" + clampSide + "]");
                iTween.Stop(base.gameObject);
                this.OnMoveComplete();
            }
        }
    }

    /// <summary>
    /// The callback runs, and iTween is stopped, only if a callback was set; state returns to Idle
    /// either way. The Stop also halts any size tween still running on this object. The callback is
    /// cleared after it runs, so a second call does not fire it again.
    /// </summary>
    private void OnMoveComplete()
    {
        if (this.onMoveToEnd != null)
        {
            iTween.Stop(base.gameObject);
            if (this.onMoveToEnd != null)
            {
                this.onMoveToEnd();
            }
            this.onMoveToEnd = null;
        }
        this.state = GameCamera.State.Idle;
    }

    /// <summary>
    /// Does not stop other tweens, so it can run alongside a move. A time of 0 means the 0.4 s
    /// default. onSizeToEnd is not cleared after it fires.
    /// </summary>
    public void StartSizeTo(float size, float time = 0f, GameCamera.OnTweenEndDelegate callback = null, iTween.EaseType easeType = iTween.EaseType.linear)
    {
        this.state = GameCamera.State.TweenMove;
        this.onSizeToEnd = callback;
        if (time == 0f)
        {
            time = 0.4f;
        }
        float cameraSize = this.cameraSize;
        float toSize = size;
        // ValueTo tweens a plain number starting from the current size, and OnSizeUpdating applies
        // each value to the camera.
        iTween.ValueTo(base.gameObject, iTween.Hash(new object[]
        {
            "from",
            cameraSize,
            "to",
            toSize,
            "time",
            time,
            "onUpdate",
            "OnSizeUpdating",
            "onComplete",
            "OnSizeToComplete",
            "easeType",
            easeType
        }));
    }

    private void OnSizeUpdating(float value)
    {
        this.cameraSize = value;
    }

    private void OnSizeToComplete()
    {
        if (this.onSizeToEnd != null)
        {
            this.onSizeToEnd();
        }
    }

    /// <summary>
    /// First computes the path position for the target size, then starts the move and the size
    /// tween together. The size tween gets 90% of the time, for example 0.45 s against the default
    /// 0.5 s. Only the end of the move fires the callback.
    /// </summary>
    public void SetPosAndSizeTo(Vector3 pos, float size, float time = 0f, GameCamera.OnTweenEndDelegate callback = null, iTween.EaseType easeType = iTween.EaseType.easeOutSine, bool autoCheckXRange = true)
    {
        this.onSetPosAndSizeEnd = callback;
        this.state = GameCamera.State.TweenMove;
        Vector3 posWithPath = this.GetPosWithPath(pos, size);
        if (time == 0f)
        {
            time = 0.5f;
        }
        this.StopTween();
        // The move must start before the size tween, because StartMoveTo stops every iTween on
        // this object. Calling them the other way round would cancel the size change.
        this.StartMoveTo(posWithPath, time, new GameCamera.OnTweenEndDelegate(this.OnSetPASOver), easeType, autoCheckXRange);
        this.StartSizeTo(size, time * 0.9f, null, easeType);
    }

    public void SetPosAndSizeTo(Vector3 pos, float size, GameCamera.OnTweenEndDelegate callback = null)
    {
        this.SetPosAndSizeTo(pos, size, 0f, callback, iTween.EaseType.easeOutSine, true);
    }

    private void OnSetPASOver()
    {
        if (this.onSetPosAndSizeEnd != null)
        {
            this.onSetPosAndSizeEnd();
        }
    }

    /// <summary>
    /// Uses the camera's current x.
    /// </summary>
    private float GetXOffset(float width, float height)
    {
        return this.GetXOffset(width, height, base.x);
    }

    /// <summary>
    /// Maps the camera x to a fraction t across the allowed x range. It then places a layer of the
    /// given width so its offset runs from extraWidth plus baseOffset at the left end to baseOffset
    /// at the right end. height does not enter the calculation.
    /// </summary>
    private float GetXOffset(float width, float height, float targetX)
    {
        float maxViewWidth = Config.ScreenHeight * GameCamera.ScreenRate;
        float sizeRate = Global.GameCamera.orthographicSize / this.SIZE_MAX;
        float viewWidth = maxViewWidth * sizeRate;
        // 39.302254 is the full world width (twice 19.651127). viewWidth is maxViewWidth scaled by
        // size / SIZE_MAX, so the range gets narrower as the camera zooms out.
        this.minX = -(39.302254f - viewWidth) * 0.5f;
        this.maxX = (39.302254f - viewWidth) * 0.5f;
        float t = 0f;
        // t is 0 at or left of minX and 1 at or right of maxX, and linear in between. For example,
        // minX -5, maxX 5 and x 0 give t 0.5.
        if (targetX <= this.minX)
        {
            targetX = this.minX;
            t = 0f;
        }
        else if (targetX >= this.maxX)
        {
            targetX = this.minX;
            t = 1f;
        }
        else
        {
            // Reached only when minX < targetX < maxX, so the divisor is positive. If the range is
            // empty or inverted, the first two branches catch every x.
            t = (targetX - this.minX) / (this.maxX - this.minX);
        }
        // Worked example: for width 47.686737, extraWidth = 47.686737 - 49.302254 = -1.615517.
        // At t = 0 the offset is -1.615517 - 0.553414 = -2.168931, and at t = 1 it is -0.553414.
        float extraWidth = width - 39.302254f - 10f;
        float baseOffset = -0.55341375f;
        float offsetX = (1f - t) * extraWidth + baseOffset;
        return offsetX;
    }

    /// <summary>
    /// The same offset as GetXOffset, but for any given camera x rather than the current one.
    /// </summary>
    public float GetLayerOffestX(float layerWidth, float cameraX)
    {
        return this.GetXOffset(layerWidth, 20f, cameraX);
    }

    /// <summary>
    /// Wider layers get a larger extraWidth, so they move further with the camera, which gives the
    /// depth effect. FG stays at 0. SetLocalX is called on FG without a null check.
    /// </summary>
    private void SetAllLayers()
    {
        if (this.B1 != null)
        {
            this.SetLocalX(this.B1, this.GetXOffset(Config.B1, 20f));
        }
        if (this.B2 != null)
        {
            this.SetLocalX(this.B2, this.GetXOffset(Config.B2, 20f));
        }
        if (this.B3 != null)
        {
            this.SetLocalX(this.B3, this.GetXOffset(Config.B3, 20f));
        }
        if (this.B4 != null)
        {
            this.SetLocalX(this.B4, this.GetXOffset(Config.B4, 20f));
        }
        if (this.BG != null)
        {
            this.SetLocalX(this.BG, this.GetXOffset(Config.BG, 20f));
        }
        this.SetLocalX(this.FG, 0f);
    }

    /// <summary>
    /// Recomputes the shared box for this size. Later readers of MoveBoundBox see these bounds
    /// until something recomputes them.
    /// </summary>
    public bool CheckDragAvailable(float size)
    {
        GameCamera.MoveBoundBox.UpdateBoundBySize(size);
        return GameCamera.MoveBoundBox.dragEnabled;
    }

    /// <summary>
    /// Clamps the position into the box for the size, then takes y from the path line at the
    /// clamped x plus an offset that shrinks as size grows. Finally it keeps the view's bottom edge
    /// at or above BoundBottom. The box's clamped y is discarded, and a size of 0 means the current
    /// size.
    /// </summary>
    public Vector3 GetPosWithPath(Vector3 pos, float size = 0f)
    {
        if (size == 0f)
        {
            size = this.cameraSize;
        }
        Vector3 boundedPos = this.FixPositionInBound(pos, size);
        // Example: launch y 2, bindPointL y -3 and scaleBottomRate 1 give an offset of 5 - 5 = 0
        // at size 5, so the camera sits on the line. At size 8 the offset is 5 - 8 = -3.
        float pathOffset = this.launchPoint.y - this.bindPointL.y - size * this.scaleBottomRate;
        float y = this.GetDragPos(boundedPos.x).y + pathOffset;
        // Example: size 6 with y -9 puts the bottom edge at -15, below -13.5, so y becomes -7.5.
        if (y - size < GameCamera.BoundBottom)
        {
            y = GameCamera.BoundBottom + size;
        }
        return new Vector3(boundedPos.x, y, boundedPos.z);
    }

    /// <summary>
    /// All the overloads end here, and those without a size use the current camera size.
    /// </summary>
    private Vector3 FixPositionInBound(float fx, float fy, float size)
    {
        return GameCamera.MoveBoundBox.GetFixedPos(fx, fy, size);
    }

    private Vector3 FixPositionInBound(Vector3 pos)
    {
        return this.FixPositionInBound(pos.x, pos.y, this.cameraSize);
    }

    private Vector3 FixPositionInBound(Vector3 pos, float size)
    {
        return this.FixPositionInBound(pos.x, pos.y, size);
    }

    private Vector3 FixPositionInBound(float fx, float fy)
    {
        return this.FixPositionInBound(fx, fy, this.cameraSize);
    }

    /// <summary>
    /// Recomputes the same x range as GetXOffset for the current size. It snaps the base-class x
    /// into that range and reports which side it hit: -1 for left, 1 for right, 0 for inside.
    /// </summary>
    private int CheckCameraPositionX()
    {
        int result = 0;
        float maxViewWidth = Config.ScreenHeight * GameCamera.ScreenRate;
        float viewWidth = maxViewWidth * this.cameraSize / this.SIZE_MAX;
        this.minX = -(39.302254f - viewWidth) / 2f;
        this.maxX = (39.302254f - viewWidth) / 2f;
        if (base.x < this.minX)
        {
            base.x = this.minX;
            result = -1;
        }
        else if (base.x > this.maxX)
        {
            base.x = this.maxX;
            result = 1;
        }
        return result;
    }

    private Vector3 GetDragPos(float x)
    {
        float y = this.bindParamK * x + this.bindParamB;
        float z = GameCamera.CAMERA_Z;
        return new Vector3(x, y, z);
    }

    /// <summary>
    /// Moves the camera's screen-space centre against the finger's horizontal delta and converts
    /// the result back to world space. fingerPos and the vertical delta are ignored. The screen
    /// point's y and z are zero, but GetPosWithPath replaces y from the path and z with CAMERA_Z,
    /// so only the world x counts.
    /// </summary>
    private void MoveCameraByBind(Vector2 fingerPos, Vector2 delta)
    {
        Vector3 cameraScreenPos = base.camera.WorldToScreenPoint(base.transform.position);
        Vector3 worldPos = new Vector3(cameraScreenPos.x - delta.x, 0f, 0f);
        Vector3 draggedPos = base.camera.ScreenToWorldPoint(worldPos);
        base.transform.position = this.GetPosWithPath(draggedPos, 0f);
        this.SetAllLayers();
    }

    /// <summary>
    /// Stops any earlier follow first, which sets Idle, and then sets FollowUnit. The coroutine is
    /// started by name so it can later be stopped by name.
    /// </summary>
    public void StartFollowActionUnit(GameObject targetUnit, Vector4 bound)
    {
        this.StopFollowActionUnit();
        this.actionUnitBound = bound;
        this.currentFollwingUnit = targetUnit;
        Debug.Log("------------------Follow---------------");
        this.state = GameCamera.State.FollowUnit;
        base.StartCoroutine("OnFollowActionUnit");
    }

    /// <summary>
    /// Also stops the launch-follow coroutine, so this ends either follow mode.
    /// </summary>
    public void StopFollowActionUnit()
    {
        this.currentFollwingUnit = null;
        this.state = GameCamera.State.Idle;
        base.StopCoroutine("OnFollowActionUnit");
        base.StopCoroutine("OnFollowLaunching");
    }

    private void OnCameraGetFollowPosition()
    {
        Debug.Log(">>>>>>>>>>>>>>>>>>>>>>>Start Follow!!");
        this.StopTween();
    }

    /// <summary>
    /// Each frame it widens the x bounds to keep the unit plus a 1-unit gap in view. It then picks
    /// a size that fits both the x span and the unit's vertical distance, never below the starting
    /// size and clamped to the size limits. Size and x ease toward that goal and the result is
    /// snapped to the path. The loop ends once currentFollwingUnit becomes null.
    /// </summary>
    private IEnumerator OnFollowActionUnit()
    {
        float leftBound = this.actionUnitBound.x;
        float rightBound = this.actionUnitBound.y;
        float startSize = this.cameraSize;
        float sideGap = 1f;
        float sizeIncSpeed = 0f;
        while (this.currentFollwingUnit != null)
        {
            float targetX = this.currentFollwingUnit.transform.position.x;
            float targetY = this.currentFollwingUnit.transform.position.y;
            // The bounds only ever grow, so the view does not shrink back after the unit moves
            // away.
            if (targetX - sideGap < leftBound)
            {
                leftBound = targetX - sideGap;
            }
            if (targetX + sideGap > rightBound)
            {
                rightBound = targetX + sideGap;
            }
            // Half the span with a 1-unit margin, divided by the aspect, is the size that fits it
            // horizontally. For example, bounds -10 to 9 at 16:9 give (9 + 1 + 10) * 0.5 / 1.778,
            // about 5.62.
            float xSize = Mathf.Abs(rightBound + 1f - leftBound) * 0.5f / GameCamera.ScreenRate;
            // The vertical need is the distance from the camera centre to 2 units above the unit.
            // If the unit is within 2 units of the view's bottom edge, it is the distance to 2
            // units below the unit instead.
            float ySize = Mathf.Abs(targetY + 2f - base.y);
            if (targetY < base.y - this.cameraSize + 2f)
            {
                ySize = Mathf.Abs(targetY - 2f - base.y);
            }
            float size = Mathf.Max(new float[]
            {
                xSize,
                ySize,
                startSize
            });
            if (size > this.SIZE_MAX)
            {
                size = this.SIZE_MAX;
            }
            else if (size < this.SIZE_MIN)
            {
                size = this.SIZE_MIN;
            }
            // sizeIncSpeed is 10% of the remaining gap each frame, so the size eases toward the
            // target without overshooting it.
            sizeIncSpeed = (size - this.cameraSize) * 0.1f;
            this.cameraSize += sizeIncSpeed;
            // The goal's right edge is the bound plus 1, capped at 19.651127, which is half the
            // world width. The centre sits size * ScreenRate to its left, which is half the view
            // width.
            float rightX = Mathf.Min(rightBound + 1f, 19.651127f);
            float toX = rightX - this.cameraSize * GameCamera.ScreenRate;
            float delta = toX - base.x;
            // Closes 20% of the gap each frame and snaps once within 0.001.
            if (Mathf.Abs(delta) > 0.001f)
            {
                base.x += delta * 0.2f;
            }
            else
            {
                base.x = toX;
            }
            // Only x survives from the eased position; y comes from the path for the current size.
            base.transform.position = this.GetPosWithPath(base.transform.position, 0f);
            this.SetAllLayers();
            yield return null;
        }
        base.StopCoroutine("OnFollowActionUnit");
        yield break;
    }

    /// <summary>
    /// StopLaunchFollowing sets Idle, so the later TweenMove check never matches. state is set to
    /// FollowLaunching last, after the coroutine has started.
    /// </summary>
    public void StartLaunchFollow(GameObject heroObject, Vector4 bound)
    {
        if (this.state == GameCamera.State.TweenMove)
        {
            this.StopTween();
        }
        this.StopLaunchFollowing();
        this.currentFollwingUnit = heroObject;
        this.actionUnitBound = bound;
        base.StartCoroutine("OnFollowLaunching");
        if (this.state == GameCamera.State.TweenMove)
        {
            this.StopTween();
        }
        this.state = GameCamera.State.FollowLaunching;
    }

    public void StopLaunchFollowing()
    {
        this.currentFollwingUnit = null;
        this.state = GameCamera.State.Idle;
        base.StopCoroutine("OnFollowLaunching");
    }

    /// <summary>
    /// The camera waits until the hero first reaches or passes its centre x. From then on, each
    /// frame it closes 60% of the gap to one unit ahead of the hero and eases y 30% toward the
    /// path. x stops at a right limit one unit inside the world's half-width. Size moves 40% of the
    /// way toward what the hero's height needs, both before and after that point.
    /// </summary>
    private IEnumerator OnFollowLaunching()
    {
        float startSize = this.cameraSize;
        float leftBound = this.actionUnitBound.x;
        float rightBound = this.actionUnitBound.y;
        float topBound = this.actionUnitBound.z;
        float botBound = this.actionUnitBound.w;
        float showSize = Mathf.Min(this.SIZE_MAX, (rightBound - leftBound) / GameCamera.ScreenRate);
        bool isHooked = false;
        float moveInc = 0f;
        while (this.currentFollwingUnit != null)
        {
            Vector3 heroPos = this.currentFollwingUnit.transform.position;
            float targetX = heroPos.x;
            float targetY = heroPos.y;
            if (targetX >= base.x && !isHooked)
            {
                isHooked = true;
            }
            if (isHooked)
            {
                moveInc = (targetX + 1f - base.x) * 0.6f;
            }
            // Example at size 5 and 16:9: 18.651127 - 8.889 = 9.762, so the centre does not go
            // past x 9.762 here.
            float rightLimit = 18.651127f - this.cameraSize * GameCamera.ScreenRate;
            if (base.x + moveInc < rightLimit)
            {
                base.x += moveInc;
            }
            else
            {
                base.x = rightLimit;
            }
            if (isHooked)
            {
                float toY = this.GetPosWithPath(base.transform.position, 0f).y;
                base.y += (toY - base.y) * 0.3f;
            }
            float ySize = Mathf.Abs(targetY + 2f - base.y);
            if (targetY < base.y - this.cameraSize + 2f)
            {
                ySize = Mathf.Abs(targetY - 2f - base.y);
            }
            // The starting size is a floor, and the result is then clamped to the size limits.
            float size = this.cameraSize;
            size = Mathf.Max(new float[]
            {
                ySize,
                startSize
            });
            if (size > this.SIZE_MAX)
            {
                size = this.SIZE_MAX;
            }
            else if (size < this.SIZE_MIN)
            {
                size = this.SIZE_MIN;
            }
            float sizeInc = (size - this.cameraSize) * 0.4f;
            this.cameraSize += sizeInc;
            this.SetAllLayers();
            yield return null;
        }
        // Reached once the unit is cleared elsewhere, and it resets state to Idle.
        this.StopLaunchFollowing();
        yield break;
    }

    /// <summary>
    /// Stores the bounds, unit and callback, sets LockonUnit, and starts the lock-on coroutine by
    /// name.
    /// </summary>
    public void StartLockonActionUnit(GameObject actionUnit, Vector4 bound, GameCamera.OnFollowingTargetEndDelegate callback)
    {
        this.actionUnitBound = bound;
        this.currentFollwingUnit = actionUnit;
        this.onFollowingTargetEnd = callback;
        this.state = GameCamera.State.LockonUnit;
        base.StartCoroutine("OnLockonTarget");
    }

    public void StopLockonActionUnit()
    {
        this.currentFollwingUnit = null;
        this.state = GameCamera.State.Idle;
        base.StopCoroutine("OnLockonTarget");
    }

    /// <summary>
    /// Computes one fixed goal up front. The size fits half the bound span, is at least the current
    /// size and stays within the limits. x puts the view's right edge at the bound plus 1, and y
    /// comes from the path. Position and size then ease 10% per frame until all have snapped, after
    /// which the mode stops and the callback receives the saved unit.
    /// </summary>
    private IEnumerator OnLockonTarget()
    {
        // The target is kept at the start, so the callback is handed it: the follow stopped after
        // the next unit's action starts, and StopLockonActionUnit, clear currentFollwingUnit.
        GameObject lockonTarget = this.currentFollwingUnit;
        float leftBound = this.actionUnitBound.x;
        float rightBound = this.actionUnitBound.y;
        float topBound = this.actionUnitBound.z;
        float botBound = this.actionUnitBound.w;
        float startSize = this.cameraSize;
        // Example: bounds -6 to 6 at 16:9 give 12 * 0.5 / 1.778, about 3.37, so the current size
        // wins whenever it is larger.
        float xSize = (rightBound - leftBound) * 0.5f / GameCamera.ScreenRate;
        float size = Mathf.Max(startSize, xSize);
        if (size > this.SIZE_MAX)
        {
            size = this.SIZE_MAX;
        }
        else if (size < this.SIZE_MIN)
        {
            size = this.SIZE_MIN;
        }
        float oX = Mathf.Min(rightBound + 1f, 19.651127f);
        float oY = base.y;
        if (topBound - GameCamera.ScreenRate > base.y)
        {
            oY = topBound - GameCamera.ScreenRate;
        }
        else if (botBound + GameCamera.ScreenRate < base.y)
        {
            oY = botBound + GameCamera.ScreenRate;
        }
        Vector3 pos = this.GetPosWithPath(new Vector3(oX - size * GameCamera.ScreenRate, oY), 0f);
        float toX = pos.x;
        float toY = pos.y;
        bool isMoving = true;
        bool isScaling = true;
        // Loops until x, y and size have all snapped. x snaps within 0.005, y within 0.01, and
        // size within 0.001.
        while (isMoving || isScaling)
        {
            float dec = 0f;
            if (isMoving)
            {
                dec = toX - base.x;
                if (Mathf.Abs(dec) > 0.005f)
                {
                    base.x += dec * 0.1f;
                }
                else
                {
                    base.x = toX;
                }
                dec = toY - base.y;
                if (Mathf.Abs(dec) > 0.01f)
                {
                    base.y += dec * 0.1f;
                }
                else
                {
                    base.y = toY;
                }
                // Exact equality works because each axis is set to its goal once it is close
                // enough.
                if (base.x == toX && base.y == toY)
                {
                    isMoving = false;
                }
            }
            if (isScaling)
            {
                dec = size - this.cameraSize;
                if (Mathf.Abs(dec) > 0.001f)
                {
                    this.cameraSize += dec * 0.1f;
                }
                else
                {
                    this.cameraSize = size;
                    isScaling = false;
                }
            }
            this.SetAllLayers();
            yield return null;
        }
        // Before the callback runs, state is already Idle and currentFollwingUnit is already
        // cleared; the saved local still holds the unit.
        this.StopLockonActionUnit();
        Debug.Log("---------------Lock On target End------------");
        Debug.Log(">>>> callback:  " + this.onFollowingTargetEnd);
        if (this.onFollowingTargetEnd != null)
        {
            this.onFollowingTargetEnd(lockonTarget);
        }
        this.currentFollwingUnit = null;
        yield break;
    }

    /// <summary>
    /// Cancels whichever mode is running. It then computes the path position for bindPointL at the
    /// given size and tweens there over 0.6 s with easeOutQuint and no x-range stop. state is set
    /// to AutoMove, but SetPosAndSizeTo changes it to TweenMove straight away.
    /// </summary>
    public void ReturnToBindPosL(float size, GameCamera.OnAtBindLDelegate callback)
    {
        this.onAtBindL = callback;
        if (this.state == GameCamera.State.FollowLaunching || this.state == GameCamera.State.FollowUnit)
        {
            this.StopFollowActionUnit();
        }
        if (this.state == GameCamera.State.LockonUnit)
        {
            this.StopLockonActionUnit();
        }
        if (this.state == GameCamera.State.EventMove)
        {
            this.StopTween();
        }
        if (this.state == GameCamera.State.TweenMove)
        {
            this.StopTween();
        }
        Vector3 posWithPath = this.GetPosWithPath(this.bindPointL, size);
        float x = posWithPath.x;
        float y = posWithPath.y;
        if (y < this.bindPointL.y)
        {
            y = this.bindPointL.y;
        }
        this.state = GameCamera.State.AutoMove;
        float moveTime = 0.6f;
        this.SetPosAndSizeTo(new Vector3(x, y), size, moveTime, new GameCamera.OnTweenEndDelegate(this.OnGetBindL), iTween.EaseType.easeOutQuint, false);
    }

    /// <summary>
    /// Sets Idle before calling back, so the callback sees the camera as free.
    /// </summary>
    private void OnGetBindL()
    {
        this.state = GameCamera.State.Idle;
        if (this.onAtBindL != null)
        {
            this.onAtBindL();
        }
        else
        {
            Debug.Log("Can't Find Callback [onAtBindL] : " + this.onAtBindL);
        }
    }

    /// <summary>
    /// Returns at the last size chosen by pinching.
    /// </summary>
    public void ReturnToBindPosL(GameCamera.OnAtBindLDelegate callback)
    {
        this.ReturnToBindPosL(this.userSetSize, callback);
    }

    /// <summary>
    /// Stopping first keeps only one FollowTarget coroutine running.
    /// </summary>
    public void StartTrackTarget(GameObject obj)
    {
        base.StopCoroutine("FollowTarget");
        base.StartCoroutine("FollowTarget", obj);
    }

    public void StopTrackTarget()
    {
        base.StopCoroutine("FollowTarget");
    }

    /// <summary>
    /// retVal never changes, so this runs every frame until StopTrackTarget or StopAllCoroutines
    /// ends it. The camera is placed at the object's position clamped into the box. Layers keep
    /// updating even once obj is null.
    /// </summary>
    private IEnumerator FollowTarget(GameObject obj)
    {
        int retVal = 0;
        while (retVal == 0)
        {
            if (obj != null)
            {
                Vector3 pos = this.FixPositionInBound(obj.transform.position);
                Global.GameCamera.transform.position = new Vector3(pos.x, pos.y, GameCamera.CAMERA_Z);
            }
            this.SetAllLayers();
            yield return null;
        }
        yield break;
    }

    /// <summary>
    /// scale is a fraction running from the starting size to SIZE_MAX. The first call after a reset
    /// records the start size, position and zoom centre. Later calls ignore a repeated scale and
    /// reject a size that moves against the scale's direction. The position follows the zoom
    /// centre, and x is pushed right if the view's left edge would pass launchLeftLimit.
    /// </summary>
    public void LaunchScaleCameraSize(float scale, Vector3 centerPos)
    {
        float orthographicSize = this.cameraSize;
        bool isSizeGrowing;
        if (this.launchZoomStartScale == -1f)
        {
            this.launchZoomStartScale = scale;
            this.launchZoomLastScale = scale;
            this.launchZoomStartSize = orthographicSize;
            this.launchZoomStartPos = base.gameObject.transform.position;
            this.launchZoomFactor = (base.gameObject.transform.position - centerPos) / orthographicSize;
            this.launchZoomCenterPos = centerPos;
            this.state = GameCamera.State.Launching;
            Debug.Log("[GameCamera]>>>>>>>> Start Launch Zoom:");
            Debug.Log("Start Pos: " + this.launchZoomStartPos);
            Debug.Log("Start Size: " + this.launchZoomStartSize);
            isSizeGrowing = true;
        }
        else
        {
            if (this.launchZoomLastScale == scale)
            {
                return;
            }
            isSizeGrowing = (scale > this.launchZoomLastScale);
            this.launchZoomLastScale = scale;
        }
        // Example: start size 5, SIZE_MAX 10 and scale 0.4 give 0.4 * 5 + 5 = 7.
        float newSize = scale * (this.SIZE_MAX - this.launchZoomStartSize) + this.launchZoomStartSize;
        // When the size would move against the scale's direction, the call only logs and changes
        // nothing.
        if (isSizeGrowing && newSize < orthographicSize)
        {
            Debug.Log("Bigger fail: [" + this.launchZoomLastScale + "] >>> [" + scale + "]");
        }
        else if (!isSizeGrowing && newSize > orthographicSize)
        {
            Debug.Log("Smaller fail: [" + this.launchZoomLastScale + "] >>> [" + scale + "]");
        }
        else
        {
            this.cameraSize = newSize;
            Vector3 newPos = this.launchZoomCenterPos + this.launchZoomFactor * newSize;
            float x = newPos.x;
            // The rectangle uses the new size but the camera's previous position, since the new
            // position is written further down.
            GameCamera.CameraRect cameraBoundRect = this.GetCameraBoundRect();
            if (cameraBoundRect.left < this.launchLeftLimit)
            {
                // Puts the centre half a view width to the right of the limit. For example, size 7
                // at 16:9 gives -25 + 12.44 = -12.56.
                x = this.launchLeftLimit + GameCamera.ScreenRate * this.cameraSize;
            }
            base.gameObject.transform.position = new Vector3(x, newPos.y, GameCamera.CAMERA_Z);
            this.SetAllLayers();
        }
    }

    /// <summary>
    /// If no launch zoom was recorded, meaning a start size of 0 or a start position at the origin,
    /// the callback fires at once. Otherwise the camera tweens back to the start size and y. x goes
    /// back to the start x, or, when left is non-zero, to the x that puts the start-size view's
    /// left edge at left.
    /// </summary>
    public void StopLaunchScale(GameCamera.OnStopLaunchOverHandler callback = null, float left = 0f, float moveTime = 0.8f)
    {
        Debug.Log("[GameCamera]==========> StopLaunchScale");
        this.StopTween();
        this.onStopLaunchOver = callback;
        if (this.launchZoomStartSize == 0f || this.launchZoomStartPos == Vector3.zero)
        {
            if (callback != null)
            {
                callback();
            }
        }
        else
        {
            float x = this.launchZoomStartPos.x;
            if (left != 0f)
            {
                x = this.launchZoomStartSize * GameCamera.screenRate + left;
            }
            float y = this.launchZoomStartPos.y;
            iTween.EaseType easeType = iTween.EaseType.easeOutExpo;
            this.StopTween();
            this.StartMoveTo(x, y, moveTime, new GameCamera.OnTweenEndDelegate(this.StopLaunchScaleOver), easeType, false);
            // Started after the move, because StartMoveTo stops every iTween on this object.
            this.StartSizeTo(this.launchZoomStartSize, moveTime, null, easeType);
        }
    }

    /// <summary>
    /// Resets the start scale to -1 so the next LaunchScaleCameraSize call records fresh start
    /// values.
    /// </summary>
    private void StopLaunchScaleOver()
    {
        this.state = GameCamera.State.Idle;
        this.launchZoomStartScale = -1f;
        if (this.onStopLaunchOver != null)
        {
            this.onStopLaunchOver();
        }
    }

    /// <summary>
    /// Lowers the launch scale each 0.01 s through LaunchScaleCameraSize, by a tenth of its value
    /// at the start, until it reaches zero or below; for example, 0.8 drops by 0.08 per step.
    /// Setting launchZoomStartSize to userSetSize first makes scale 0 map to that size.
    /// </summary>
    private IEnumerator SetSizeToInit()
    {
        this.launchZoomStartScale = this.launchZoomLastScale;
        this.launchZoomStartSize = this.userSetSize;
        float delta = -this.launchZoomLastScale * 0.1f;
        Debug.Log("========> Set Scale to Init: " + this.userSetSize);
        while (this.launchZoomLastScale > 0f)
        {
            Debug.Log("Camera >>>>>>>> launchZoomLastScale: " + this.launchZoomLastScale);
            this.LaunchScaleCameraSize(this.launchZoomLastScale + delta, this.launchZoomCenterPos);
            yield return new WaitForSeconds(0.01f);
        }
        base.StopCoroutine("SetScaleToInit");
        this.cameraSize = this.launchZoomStartSize;
        this.launchZoomStartScale = -1f;
        yield break;
    }

    public GameCamera.CameraRect GetCameraBoundRect()
    {
        // height is the full view height, twice the orthographic size. The width is that height
        // times the aspect ratio.
        float height = this.cameraSize * 2f;
        float width = GameCamera.ScreenRate * height;
        float left = base.x - width * 0.5f;
        float top = base.y + this.cameraSize;
        return new GameCamera.CameraRect(left, top, width, height);
    }

    /// <summary>
    /// Inclusive test against the current view rectangle.
    /// </summary>
    public bool CheckTargetInCameraBound(float x, float y)
    {
        GameCamera.CameraRect cameraBoundRect = this.GetCameraBoundRect();
        return cameraBoundRect.Contains(x, y);
    }

    /// <summary>
    /// Prepares the zoom centre and factor the same way LaunchScaleCameraSize does on its first
    /// call, using the current size as the base.
    /// </summary>
    private void SetZoomParament(Vector3 centerPos)
    {
        this.pinchStartSize = this.cameraSize;
        this.launchZoomCenterPos = new Vector3(centerPos.x, centerPos.y, GameCamera.CAMERA_Z);
        this.launchZoomFactor = (base.transform.position - this.launchZoomCenterPos) / this.pinchStartSize;
    }

    /// <summary>
    /// Handlers are assigned rather than added, so any earlier handler on that manager is replaced.
    /// </summary>
    public void BindTouchManager(BattleTouchManager tm)
    {
        this.touchManager = tm;
        this.touchManager.gameCamera = this;
        this.touchManager.onStartDragCamera = new BattleTouchManager.OnStartDragCameraHandler(this.OnStartDrag);
        this.touchManager.onDragingCamera = new BattleTouchManager.OnDragingCameraHandler(this.OnDraging);
        this.touchManager.onReleaseCamera = new BattleTouchManager.OnReleaseCameraHandler(this.OnRelease);
        this.touchManager.onCameraPinchBegin = new BattleTouchManager.OnCameraPinchBeginHandler(this.OnPinchBegin);
        this.touchManager.onCameraPinchMove = new BattleTouchManager.OnCameraPinchMoveHandler(this.OnPinchMove);
        this.touchManager.onCameraPinchEnd = new BattleTouchManager.OnCameraPinchEndHandler(this.OnPinchEnd);
        this.touchManager.onCameraConflict = new BattleTouchManager.OnCameraConflictHandler(this.OnLaunchConflict);
    }

    /// <summary>
    /// A drag can only start from Idle, so tweens, follows and launch zoom are not interrupted by
    /// it.
    /// </summary>
    public void OnStartDrag()
    {
        Debug.Log("Camera ====== OnStartDrag =====>>> " + this.state);
        if (this.state == GameCamera.State.Idle)
        {
            this.state = GameCamera.State.Drag;
        }
        else
        {
            Debug.Log(">>>>>>>>>> Can't DragCamera With State: " + this.state);
        }
    }

    public void OnDraging(Vector2 fingerPos, Vector2 delta)
    {
        if (this.state == GameCamera.State.Drag)
        {
            this.MoveCameraByBind(fingerPos, delta);
        }
    }

    /// <summary>
    /// Lifting the fingers ends a drag or a pinch and leaves other states alone. Ending a pinch
    /// stops the smoothing coroutine, so the camera stays wherever it was on that frame.
    /// </summary>
    private void OnRelease()
    {
        Debug.Log("Camera==============>  FingerUp, State:" + this.state);
        switch (this.state)
        {
            case GameCamera.State.Drag:
                this.state = GameCamera.State.Idle;
                break;
            case GameCamera.State.Pinch:
                this.state = GameCamera.State.Idle;
                if (this.isOnPinchUpdate)
                {
                    base.StopCoroutine("OnPinchUpdate");
                    this.isOnPinchUpdate = false;
                }
                break;
        }
    }

    /// <summary>
    /// A pinch overrides any state. Its parameters are captured only when no pinch coroutine is
    /// running, so a second begin during a pinch keeps the original centre.
    /// </summary>
    public void OnPinchBegin(Vector2 fingerPos1, Vector2 fingerPos2)
    {
        if (this.state == GameCamera.State.Drag || this.state == GameCamera.State.TweenMove)
        {
            this.StopTween();
        }
        this.state = GameCamera.State.Pinch;
        if (!this.isOnPinchUpdate)
        {
            this.isOnPinchUpdate = true;
            this.InitPinchAction(fingerPos1, fingerPos2);
            base.StartCoroutine("OnPinchUpdate");
        }
    }

    /// <summary>
    /// Each move sets a new goal relative to the current size, not to the size at the start of the
    /// pinch.
    /// </summary>
    public void OnPinchMove(float delta)
    {
        if (this.state == GameCamera.State.Pinch)
        {
            this.pinchDelta = delta;
            this.SetPinchZoomTarget();
            Debug.Log("Camera  >>>>>> OnPinchMove: " + this.pinchDelta);
        }
    }

    /// <summary>
    /// Only zeroes the delta; the goal and the smoothing coroutine remain until OnRelease.
    /// </summary>
    public void OnPinchEnd()
    {
        Debug.Log("[GameCamera]-----------------Pinch End:  " + this.state);
        if (this.state == GameCamera.State.Pinch)
        {
            Debug.Log(">>>>>>>>>> OnPinchEnd Set User Size:" + this.userSetSize);
            this.pinchDelta = 0f;
        }
    }

    private void InitPinchAction(Vector2 fingerPos1, Vector2 fingerPos2)
    {
        Vector2 centerPos = (fingerPos1 + fingerPos2) * 0.5f;
        Debug.Log("===============> Pinch Center Pos: " + centerPos);
        this.InitPinchZoomParam(centerPos);
        this.state = GameCamera.State.Pinch;
        this.pinchDelta = 0f;
    }

    /// <summary>
    /// Example: delta 20 with pinchDeltaMax 100 gives -(0.2) * 5 = -1, so size 6 aims at 5. A
    /// positive delta zooms in and a negative one zooms out. The goal is clamped to the size limits
    /// before its position is worked out.
    /// </summary>
    private void SetPinchZoomTarget()
    {
        float sizeDelta = -(this.pinchDelta / this.pinchDeltaMax) * GameCamera.ZOOM_INC;
        this.newZoomSize = this.cameraSize + sizeDelta;
        if (this.newZoomSize < this.SIZE_MIN)
        {
            this.newZoomSize = this.SIZE_MIN;
        }
        if (this.newZoomSize > this.SIZE_MAX)
        {
            this.newZoomSize = this.SIZE_MAX;
        }
        this.newZoomPos = this.GetZoomingPosBySize(this.newZoomSize);
    }

    /// <summary>
    /// Eases size and position 20% toward the goal each frame and records the size as the user's
    /// choice. The camera's z is left unchanged.
    /// </summary>
    private IEnumerator OnPinchUpdate()
    {
        while (this.isOnPinchUpdate)
        {
            this.cameraSize += (this.newZoomSize - this.cameraSize) * 0.2f;
            this.userSetSize = this.cameraSize;
            Vector3 dpos = (this.newZoomPos - base.transform.position) * 0.2f;
            base.transform.position += new Vector3(dpos.x, dpos.y, 0f);
            this.SetAllLayers();
            yield return null;
        }
        yield break;
    }

    /// <summary>
    /// Saves the start size, the start position and the world offset from the camera to the finger
    /// midpoint.
    /// </summary>
    private void InitPinchZoomParam(Vector2 centerPos)
    {
        Debug.Log("---------------- InitZoomParam -----------------");
        this.pinchStartSize = this.cameraSize;
        this.pinchStartPos = base.transform.position;
        Camera camera = base.camera;
        Vector3 centerWorldPos = camera.ScreenToWorldPoint(centerPos);
        Vector3 offset = centerWorldPos - this.pinchStartPos;
        this.pinchZoomOffset = new Vector2(offset.x, offset.y);
    }

    /// <summary>
    /// Moves the camera toward the pinch centre as size shrinks, and away from it as size grows, in
    /// proportion to the relative change; the result is then clamped into the box. Example: start
    /// size 8 and new size 6 give a moveRate of 0.25, a quarter of the way to the centre.
    /// </summary>
    private Vector3 GetZoomingPosBySize(float newSize)
    {
        float moveRate = -(newSize - this.pinchStartSize) / this.pinchStartSize;
        float x = this.pinchStartPos.x + moveRate * this.pinchZoomOffset.x;
        float y = this.pinchStartPos.y + moveRate * this.pinchZoomOffset.y;
        float pathY = this.GetDragPos(x).y;
        return this.FixPositionInBound(x, y, newSize);
    }

    /// <summary>
    /// Resets launch-zoom tracking and state, so the next LaunchScaleCameraSize call starts fresh.
    /// </summary>
    private void OnLaunchConflict()
    {
        Debug.Log("[Camera] +++++++++++++++++++++++++++++++++++++++ OnLaunchConflict: " + this.state);
        this.launchZoomStartScale = -1f;
        this.state = GameCamera.State.Idle;
    }
}
