// Stands in for FingerGestures: static finger events raised from the engine stand-in's input (the
// mouse's left button is finger 0). A finger going down raises OnFingerDown; moving while down
// raises OnFingerMoveBegin once, then OnFingerMove each frame it moves; once it is more than
// DragThreshold pixels from where it went down a drag begins (OnFingerDragBegin with the start
// position) and each later move raises OnFingerDragMove with the move since the last frame;
// lifting raises OnFingerDragEnd (after a drag) and OnFingerUp with the time held down.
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

    bool down;
    bool moving;
    bool dragging;
    float downTime;
    Vector2 startPos;
    Vector2 lastPos;

    void Update()
    {
        bool isDown = Input.GetMouseButton(0);
        Vector3 mouse = Input.mousePosition;
        Vector2 pos = new Vector2(mouse.x, mouse.y);
        const int finger = 0;

        if (isDown && !down)
        {
            down = true;
            moving = false;
            dragging = false;
            downTime = Time.time;
            startPos = pos;
            lastPos = pos;
            if (fingerDown != null) fingerDown(finger, pos);
        }
        else if (isDown && down)
        {
            if (pos == lastPos)
            {
                moving = false;
                return;
            }
            if (!moving)
            {
                moving = true;
                if (fingerMoveBegin != null) fingerMoveBegin(finger, pos);
            }
            if (fingerMove != null) fingerMove(finger, pos);
            if (!dragging)
            {
                if (Vector2.Distance(pos, startPos) >= DragThreshold)
                {
                    dragging = true;
                    if (fingerDragBegin != null) fingerDragBegin(finger, pos, startPos);
                }
            }
            else if (fingerDragMove != null)
            {
                fingerDragMove(finger, pos, pos - lastPos);
            }
            lastPos = pos;
        }
        else if (!isDown && down)
        {
            down = false;
            if (dragging)
            {
                dragging = false;
                if (fingerDragEnd != null) fingerDragEnd(finger, pos);
            }
            if (fingerUp != null) fingerUp(finger, pos, Time.time - downTime);
        }
    }
}
