/*
 * A trigger-collider box, drawn by dragging on screen, that collects the stage objects it
 * overlaps. Init binds the game camera and parks the box away from the stage. OnDragStart puts one
 * corner at the start point, and OnDragMove scales the box toward the pointer. Trigger events keep
 * targetList of everything inside, and OnDragEnd turns that list into selected objects, passes
 * them to onSelectionOver, then clears both lists and hides the box.
 */
using UnityEngine;
using System.Collections.Generic;
namespace Knight.StageEditor
{
    public class EditorSelectionBox : MonoBehaviour
    {
        /// <summary>
        /// Every position set through SetLocalPos uses this z, whatever z the screen conversion
        /// gives.
        /// </summary>
        const float BOX_DEPTH = -30;
        Transform tf;

        Camera camera;
        GameCamera gameCamera;

        Vector2 startPos;
        Vector2 curPos;


        public delegate void OnSelectionOverHandler(List<GameObject> selection);
        public OnSelectionOverHandler onSelectionOver;

        List<GameObject> targetList;
        List<GameObject> selectionObjs;


        #region Getter & Setter
        public Transform TF
        {
            get
            {
                if (tf == null)
                {
                    tf = transform;
                }
                return tf;
            }
        }

        public Transform Parent
        {
            get
            {
                return TF.parent;
            }
            set
            {
                TF.parent = value;
                TF.localPosition = Vector3.zero;
            }

        }

        public bool Active
        {
            get { return this.gameObject.activeSelf; }
            set { this.gameObject.SetActive(value); }
        }
        #endregion


        #region Public
        public void Init()
        {
            Debug.Log("==============> Init Selection Box");
            gameCamera = GameCamera.Instance;
            camera = gameCamera.camera;
            SetSize(0.1f, 0.1f);
            // Parks the small box at 9999 on x and y until a drag places it.
            SetLocalPos(Vector3.one * 9999);
            targetList = new List<GameObject>();
            selectionObjs = new List<GameObject>();
            
            
        }

        public void Reset()
        {
            Init();
        }

        public void OnDragStart(Vector2 startPos)
        {
            Debug.Log(">>>>>>>> OnDragStart: " + startPos);
            this.startPos = startPos;

            curPos = startPos;
            
            SetLocalPos(ScreenPosToWorldPos(startPos));
            
            // With the corner fixed and zero size, the box covers nothing until the first move.
            SetSize(0, 0);
            Active = true;
        }

        public void OnDragMove(Vector2 delta)
        {
            // The delta's y is subtracted, so curPos (100, 100) plus a delta of (20, 30) becomes
            // (120, 70).
            curPos += new Vector2(delta.x, -delta.y);
            Vector3 pos = ScreenPosToWorldPos(curPos);
            // The size is the world offset from the corner and can be negative; the scale then
            // flips and the box grows left or down from the start point.
            Vector3 size = pos - TF.localPosition;


            SetSize(size.x, size.y);
        }

        public void OnDragEnd()
        {
            GetSelectionObjects();

            if (onSelectionOver != null)
            {
                // Receivers get the same list that is cleared right after this call, so they must
                // copy it to keep it.
                onSelectionOver(selectionObjs);
            }

            selectionObjs.Clear();
            targetList.Clear();
            Active = false;
        }

        public void SetLocalPos(Vector3 pos)
        {
            TF.localPosition = new Vector3(pos.x, pos.y, BOX_DEPTH);
        }

        public void SetSize(float x, float y)
        {
            TF.localScale = new Vector3(x, y, 1);
        }


        /// <summary>
        /// Enter and exit keep targetList equal to the colliders currently inside the box, each
        /// listed once.
        /// </summary>
        void OnTriggerEnter(Collider target)
        {
            AddTarget(target.gameObject);
        }

        void OnTriggerExit(Collider target)
        {
            RemoveTarget(target.gameObject);
        }

        void AddTarget(GameObject target)
        {
            if (targetList == null)
            {
                targetList = new List<GameObject>();
            }

            if (!targetList.Contains(target))
            {
                targetList.Add(target);
            }
        }

        void RemoveTarget(GameObject target)
        {
            if (targetList == null)
            {
                targetList = new List<GameObject>();
            }
            
            if (targetList.Contains(target))
            {
                targetList.Remove(target);
            }
        }

        void AddSelection(GameObject target)
        {
            if (selectionObjs == null)
            {
                selectionObjs = new List<GameObject>();
            }

            if (!selectionObjs.Contains(target))
            {
                selectionObjs.Add(target);
            }
        }

        void GetSelectionObjects()
        {
            if (selectionObjs != null)
            {
                selectionObjs.Clear();
            }
            selectionObjs = new List<GameObject>();
            for (int i = 0, imax = targetList.Count; i < imax; i++)
            {
                GameObject target = targetList[i];
                // A StartPoint is added whatever its tag; AddSelection's duplicate check keeps it
                // once even if its tag also matches below.
                if (target.GetComponent<StartPoint>() != null)
                {
                    AddSelection(target);
                }

                switch (target.tag)
                {
                    case "monster":
                    case "weakpoint":
                        // Hitting a monster or its weak point selects the object holding the
                        // Monster component, so several colliders of one monster give one entry.
                        GameObject monster = GetMonsterModelObject(target);
                        if (monster != null)
                        {
                            AddSelection(monster);
                        }
                        break;
                    case "item":
                    case "platform":
                        AddSelection(target);
                        break;
                    default:
                        break;
                }
            }
        }


        public static GameObject GetMonsterModelObject(GameObject target)
        {
            Monster tmp;
            Transform trans = target.transform;
            // Starts at target itself and climbs the parents, returning the nearest Monster
            // holder, or null after passing the root.
            while (trans != null)
            {
                tmp = trans.GetComponent<Monster>();
                if (tmp != null)
                {
                    return tmp.gameObject;
                }
                trans = trans.parent;
            }
            return null;
        }


        #endregion Public


        #region Private
        /// <summary>
        /// Uses the camera bound in Init, so Init must run before any drag.
        /// </summary>
        public Vector3 ScreenPosToWorldPos(Vector2 pos)
        {
            return camera.ScreenToWorldPoint(new Vector3(pos.x, pos.y));
        }

        #endregion Private

        /// <summary>
        /// Needs the lists created by Init; Destroy removes the GameObject at the end of the
        /// current frame.
        /// </summary>
        public void Dispose()
        {
            targetList.Clear();
            selectionObjs.Clear();
            onSelectionOver = null;
            Parent = null;
            Destroy(this.gameObject);
        }
    }
}
