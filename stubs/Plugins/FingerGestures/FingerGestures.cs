// Stands in for FingerGestures: static finger events raised from the engine stand-in's input (its
// touches, each finger by its fingerId; with no touch, the mouse's left button is finger 0). A
// finger going down raises OnFingerDown; moving while down raises OnFingerMoveBegin once, then
// OnFingerMove each frame it moves; once it is more than DragThreshold pixels from where it went
// down a drag begins (OnFingerDragBegin with the start position) and each later move raises
// OnFingerDragMove with the move since the last frame; lifting raises OnFingerDragEnd (after a
// drag) and OnFingerUp with the time held down.
// The first subscription creates the object that reads the input each frame. Written from the
// callers in src/ (the handler shapes they subscribe).
using UnityEngine;

public class FingerGestures : MonoBehaviour
{
    public delegate void FingerDownEventHandler(int fingerIndex, Vector2 fingerPos);
    public delegate void FingerUpEventHandler(int fingerIndex, Vector2 fingerPos, float timeHeldDown);
    public delegate void FingerMoveEventHandler(int fingerIndex, Vector2 fingerPos);
    public delegate void FingerDragBeginEventHandler(int fingerIndex, Vector2 fingerPos, Vector2 startPos);
    public delegate void FingerDragMoveEventHandler(int fingerIndex, Vector2 fingerPos, Vector2 delta);
    public delegate void FingerDragEndEventHandler(int fingerIndex, Vector2 fingerPos);

    const float DragThreshold = 5f;

    static FingerGestures instance;
    static FingerDownEventHandler fingerDown;
    static FingerUpEventHandler fingerUp;
    static FingerMoveEventHandler fingerMoveBegin;
    static FingerMoveEventHandler fingerMove;
    static FingerDragBeginEventHandler fingerDragBegin;
    static FingerDragMoveEventHandler fingerDragMove;
    static FingerDragEndEventHandler fingerDragEnd;

    public static event FingerDownEventHandler OnFingerDown
    {
        add { Ensure(); fingerDown += value; }
        remove { fingerDown -= value; }
    }

    public static event FingerUpEventHandler OnFingerUp
    {
        add { Ensure(); fingerUp += value; }
        remove { fingerUp -= value; }
    }

    public static event FingerMoveEventHandler OnFingerMoveBegin
    {
        add { Ensure(); fingerMoveBegin += value; }
        remove { fingerMoveBegin -= value; }
    }

    public static event FingerMoveEventHandler OnFingerMove
    {
        add { Ensure(); fingerMove += value; }
        remove { fingerMove -= value; }
    }

    public static event FingerDragBeginEventHandler OnFingerDragBegin
    {
        add { Ensure(); fingerDragBegin += value; }
        remove { fingerDragBegin -= value; }
    }

    public static event FingerDragMoveEventHandler OnFingerDragMove
    {
        add { Ensure(); fingerDragMove += value; }
        remove { fingerDragMove -= value; }
    }

    public static event FingerDragEndEventHandler OnFingerDragEnd
    {
        add { Ensure(); fingerDragEnd += value; }
        remove { fingerDragEnd -= value; }
    }

    static void Ensure()
    {
        if (instance == null)
        {
            GameObject go = new GameObject("FingerGestures");
            DontDestroyOnLoad(go);
            instance = go.AddComponent<FingerGestures>();
        }
    }

    const int MaxFingers = 5;

    // The state of each finger slot between frames.
    class Finger
    {
        public bool down;
        public bool moving;
        public bool dragging;
        public float downTime;
        public Vector2 startPos;
        public Vector2 lastPos;
    }

    Finger[] fingers = new Finger[MaxFingers];

    void Update()
    {
        bool[] isDown = new bool[MaxFingers];
        bool[] seen = new bool[MaxFingers];
        Vector2[] pos = new Vector2[MaxFingers];
        if (Input.touchCount > 0)
        {
            foreach (Touch touch in Input.touches)
            {
                int i = touch.fingerId;
                if (i >= 0 && i < MaxFingers)
                {
                    isDown[i] = touch.phase != TouchPhase.Ended && touch.phase != TouchPhase.Canceled;
                    seen[i] = true;
                    pos[i] = touch.position;
                }
            }
        }
        else
        {
            isDown[0] = Input.GetMouseButton(0);
            seen[0] = true;
            pos[0] = new Vector2(Input.mousePosition.x, Input.mousePosition.y);
        }
        for (int i = 0; i < MaxFingers; ++i)
        {
            if (fingers[i] == null)
            {
                fingers[i] = new Finger();
            }
            UpdateFinger(i, fingers[i], isDown[i], seen[i] ? pos[i] : fingers[i].lastPos);
        }
    }

    static void UpdateFinger(int index, Finger f, bool isDown, Vector2 pos)
    {
        if (isDown && !f.down)
        {
            f.down = true;
            f.moving = false;
            f.dragging = false;
            f.downTime = Time.time;
            f.startPos = pos;
            f.lastPos = pos;
            if (fingerDown != null) fingerDown(index, pos);
        }
        else if (isDown && f.down)
        {
            if (pos == f.lastPos)
            {
                f.moving = false;
                return;
            }
            if (!f.moving)
            {
                f.moving = true;
                if (fingerMoveBegin != null) fingerMoveBegin(index, pos);
            }
            if (fingerMove != null) fingerMove(index, pos);
            if (!f.dragging)
            {
                if (Vector2.Distance(pos, f.startPos) >= DragThreshold)
                {
                    f.dragging = true;
                    if (fingerDragBegin != null) fingerDragBegin(index, pos, f.startPos);
                }
            }
            else if (fingerDragMove != null)
            {
                fingerDragMove(index, pos, pos - f.lastPos);
            }
            f.lastPos = pos;
        }
        else if (!isDown && f.down)
        {
            f.down = false;
            if (f.dragging)
            {
                f.dragging = false;
                if (fingerDragEnd != null) fingerDragEnd(index, pos);
            }
            if (fingerUp != null) fingerUp(index, pos, Time.time - f.downTime);
        }
    }
}
