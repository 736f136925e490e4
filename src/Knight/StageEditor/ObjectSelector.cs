using UnityEngine;

namespace Knight.StageEditor
{
    /// <summary>
    /// Picks stage objects with the left mouse button and drags them. A press on a collider selects
    /// its object (a monster's part selects the monster); moving the pressed mouse asks for a drag,
    /// and the object given to StartDrag follows the mouse until the button is released. A press
    /// with Left Shift held is left to the selection box.
    /// </summary>
    public class ObjectSelector : MonoBehaviour
    {
        public delegate void OnObjectHandler(GameObject target);
        public static OnObjectHandler onObjectSeleted;
        public static OnObjectHandler onDragStart;
        public static OnObjectHandler onDragOver;

        const float DragThreshold = 5f;
        static ObjectSelector instance;

        GameObject pressedObj;
        Vector3 pressPos;
        bool dragAsked;
        GameObject dragObj;
        Vector3 dragOffset;
        float dragDepth;

        /// <summary>
        /// Creates the selector object on first use; later calls drop any press or drag in progress.
        /// </summary>
        public static void Init()
        {
            if (instance == null)
            {
                instance = new GameObject("ObjectSelector").AddComponent<ObjectSelector>();
            }
            instance.pressedObj = null;
            instance.dragObj = null;
        }

        public static void CleanEvent()
        {
            onObjectSeleted = null;
            onDragStart = null;
            onDragOver = null;
        }

        /// <summary>
        /// The target keeps its depth and follows the mouse from where the button was pressed.
        /// </summary>
        public static void StartDrag(GameObject target)
        {
            if (instance == null || target == null || Global.GameCamera == null)
            {
                return;
            }
            instance.dragDepth = Global.GameCamera.WorldToScreenPoint(target.transform.position).z;
            instance.dragObj = target;
            instance.dragOffset = target.transform.position - instance.ScreenToWorld(instance.pressPos);
        }

        void Update()
        {
            if (Input.GetMouseButtonDown(0))
            {
                OnPress();
            }

            if (Input.GetMouseButton(0))
            {
                if (pressedObj != null && !dragAsked && (Input.mousePosition - pressPos).magnitude > DragThreshold)
                {
                    dragAsked = true;
                    if (onDragStart != null)
                    {
                        onDragStart(pressedObj);
                    }
                }
                if (dragObj != null)
                {
                    Vector3 pos = ScreenToWorld(Input.mousePosition) + dragOffset;
                    dragObj.transform.position = new Vector3(pos.x, pos.y, dragObj.transform.position.z);
                }
            }
            else
            {
                pressedObj = null;
                if (dragObj != null)
                {
                    GameObject target = dragObj;
                    dragObj = null;
                    if (onDragOver != null)
                    {
                        onDragOver(target);
                    }
                }
            }
        }

        void OnPress()
        {
            pressedObj = null;
            dragAsked = false;
            Camera cam = Global.GameCamera;
            if (cam == null || Input.GetKey(KeyCode.LeftShift))
            {
                return;
            }
            RaycastHit hit;
            if (Physics.Raycast(cam.ScreenPointToRay(Input.mousePosition), out hit))
            {
                GameObject target = hit.collider.gameObject;
                GameObject monster = target.tag == "monster" || target.tag == "weakpoint" ? EditorSelectionBox.GetMonsterModelObject(target) : null;
                if (monster != null)
                {
                    target = monster;
                }
                pressedObj = target;
                pressPos = Input.mousePosition;
                if (onObjectSeleted != null)
                {
                    onObjectSeleted(target);
                }
            }
        }

        Vector3 ScreenToWorld(Vector3 screenPos)
        {
            return Global.GameCamera.ScreenToWorldPoint(new Vector3(screenPos.x, screenPos.y, dragDepth));
        }
    }
}
