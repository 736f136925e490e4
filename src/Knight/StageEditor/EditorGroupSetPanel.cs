/*
 * Moves or deletes a group of selected stage objects. When shown, the panel listens for
 * "select_multi_objects" and keeps a copy of the list it receives. An empty child, moveBit, is
 * given to the move pad as its target, and every step the pad reports is added to each selected
 * object's local position. The close and delete-all buttons send the list back out through
 * EditorEventManager.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Knight.StageEditor
{
    public class EditorGroupSetPanel : GUIBasePanel
    {

        public EditorMovePad movePad;
        public GameObject buttonClose;
        public GameObject buttonDeleteAll;
        public UILabel labelTitle;

        GameObject moveBit;
        List<GameObject> selectObjs;
        Vector3 startPos;
        Vector3 lastPos;


        void Awake()
        {
            InitPanel();
        }

        void InitPanel()
        {
            BindButtonEvent(buttonClose, "OnButtonClicked");
            BindButtonEvent(buttonDeleteAll, "OnButtonClicked");
            if (moveBit == null)
            {
                moveBit = new GameObject("MoveBit");
            }
            moveBit.transform.parent = transform;
            moveBit.transform.localPosition = Vector3.zero;
            moveBit.transform.localScale = Vector3.one;

            movePad.targetObject = moveBit;
            // Each pad move passes the difference between moveBit's new and old positions, so
            // moving moveBit alone shifts the whole group.
            movePad.onTargetMove = new EditorMovePad.OnTargetMoveHandler(OnTargetMove);
        }

        void OnButtonClicked(GameObject target)
        {
            if (target == buttonClose)
            {
                Hide();
                EditorEventManager.FireEvent("cancel_selected_objects", selectObjs);
            }
            else if (target == buttonDeleteAll)
            {
                // The list is dropped after the event, so later pad moves change nothing.
                EditorEventManager.FireEvent("delete_all_selected_objects", selectObjs);
                selectObjs = null;
                Hide();
            }
        }

        public override void Show()
        {
            base.Show();
            gameObject.transform.localPosition = Vector3.zero;
            // Removing the handler before adding it keeps a repeated Show from registering it
            // twice.
            EditorEventManager.OnEvent -= new EditorEventManager.OnEventHandler(OnEvent);
            EditorEventManager.OnEvent += new EditorEventManager.OnEventHandler(OnEvent);

        }

        public override void Hide()
        {
            base.Hide();
        }

        void OnEvent(string type, object data)
        {
            if (type == "select_multi_objects")
            {
                OnGetSelections((List<GameObject>)data);
            }
        }


        void OnGetSelections(List<GameObject> selections)
        {
            if (selections == null)
                return;

            Debug.Log("++++++++++++++++++ OnGetSelections : " + selections.Count);
            // Copying keeps the group intact if the sender later clears its own list.
            selectObjs = new List<GameObject>(selections.ToArray());
            startPos = Vector3.zero;

            lastPos = startPos;

            // moveBit returns to the origin for each new selection, so deltas are measured from
            // there.
            moveBit.transform.localPosition = startPos;

            labelTitle.text = "Seleced: " + selections.Count;
        }

        void OnTargetMove(Vector3 delta)
        {
            Debug.Log(">>>>>>>>>>>>>> OnTargetMove: " + delta);
            Debug.Log("electObjs: " + selectObjs);
            Debug.Log("electObjs: " + (selectObjs != null ? selectObjs.Count : 0));
            if (selectObjs != null && selectObjs.Count > 0)
            {
                for (int i = 0, imax = selectObjs.Count; i < imax; i++)
                {
                    GameObject obj = selectObjs[i];

                    // Example: with five selected objects, a delta of (0, 0.1, 0) raises each of
                    // them by 0.1 on y.
                    obj.transform.localPosition += delta;
                }
            }
        }







    }
}
