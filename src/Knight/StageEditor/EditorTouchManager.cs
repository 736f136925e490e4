using UnityEngine;

namespace Knight.StageEditor
{
    /// <summary>
    /// Turns the left mouse button into editor gestures: Down on press, DragStart once the pressed
    /// mouse has moved a few pixels, DragMove while it keeps moving, DragEnd on release.
    /// </summary>
    public class EditorTouchManager : MonoBehaviour
    {
        public enum Gesture
        {
            Down,
            DragStart,
            DragMove,
            DragEnd
        }

        public delegate void OnGestureHandler(Gesture gesture);
        public OnGestureHandler onGesture;

        /// <summary>
        /// Screen position (y up) where the drag began.
        /// </summary>
        public Vector2 dragStartPos;
        /// <summary>
        /// Movement since the last DragMove, in pixels with y pointing down (the selection box
        /// subtracts y to get back to screen coordinates).
        /// </summary>
        public Vector2 dragDelta;

        const float DragThreshold = 5f;
        bool isPressed;
        bool isDragging;
        Vector2 lastPos;

        public static EditorTouchManager BindInstance(GameObject host)
        {
            EditorTouchManager tm = host.GetComponent<EditorTouchManager>();
            if (tm == null)
            {
                tm = host.AddComponent<EditorTouchManager>();
            }
            return tm;
        }

        void Update()
        {
            Vector2 pos = new Vector2(Input.mousePosition.x, Input.mousePosition.y);
            if (Input.GetMouseButtonDown(0))
            {
                isPressed = true;
                isDragging = false;
                dragStartPos = pos;
                lastPos = pos;
                dragDelta = Vector2.zero;
                Fire(Gesture.Down);
            }

            if (isPressed && Input.GetMouseButton(0))
            {
                if (!isDragging && (pos - dragStartPos).magnitude > DragThreshold)
                {
                    isDragging = true;
                    Fire(Gesture.DragStart);
                }
                if (isDragging && pos != lastPos)
                {
                    dragDelta = new Vector2(pos.x - lastPos.x, lastPos.y - pos.y);
                    lastPos = pos;
                    Fire(Gesture.DragMove);
                }
            }

            if (isPressed && !Input.GetMouseButton(0))
            {
                isPressed = false;
                if (isDragging)
                {
                    isDragging = false;
                    Fire(Gesture.DragEnd);
                }
            }
        }

        void Fire(Gesture gesture)
        {
            if (onGesture != null)
            {
                onGesture(gesture);
            }
        }
    }
}
