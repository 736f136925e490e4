/*
 * Supplies editor objects cloned from template children of this object, found by paths such as
 * "Stage/StartPoint". BindInstanceByObject must run first, because it sets the static instance and
 * prepares the mark pool and template table. Selected marks are pooled: SaveSelectedMark returns a
 * mark to a queue under cache, and GetSelectedMark reuses queued marks before cloning a new one.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
namespace Knight.StageEditor
{
    public class EditorResourceManager : MonoBehaviour
    {
        private const string UNIT_LISTITEM_NAME = "UI/UnitListItem";
        private const string START_POINT_NAME = "Stage/StartPoint";
        private const string SELECTION_BOX_NAME = "Stage/SelectionBox";
        private const string SELECTED_MARK_NAME = "Stage/SelectedMark";
        /// <summary>
        /// Parent for pooled marks while they wait in the queue.
        /// </summary>
        public Transform cache;

        static EditorResourceManager instance;

        Dictionary<string, GameObject> srcDic;


        Transform tf;
        Queue<EditorSeletedMark> selectedMarkCache;

        public static EditorResourceManager Instance
        {
            get { return instance; }
        }

        /// <summary>
        /// Caches the transform so later reads skip the component lookup.
        /// </summary>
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
            // Moving under a new parent also resets the local position to zero.
            set
            {
                TF.parent = value;
                TF.localPosition = Vector3.zero;
            }

        }


        public static void BindInstanceByObject(GameObject body)
        {
            // body must carry an EditorResourceManager; otherwise instance is null and the Init
            // call on it throws.
            instance = body.GetComponent<EditorResourceManager>();
            instance.Init();
        }


        void Init()
        {
            selectedMarkCache = new Queue<EditorSeletedMark>();
            InitSrcDic();

        }

        void InitSrcDic()
        {
            srcDic = new Dictionary<string, GameObject>();
            GameObject src = null;
            src = GetSource(START_POINT_NAME);
            if (src != null)
            {
                srcDic.Add(START_POINT_NAME, src);
            }


            src = GetSource(UNIT_LISTITEM_NAME);
            if (src != null)
            {
                srcDic.Add(UNIT_LISTITEM_NAME, src);
            }

            src = GetSource(SELECTION_BOX_NAME);
            if (src != null)
            {
                srcDic.Add(SELECTION_BOX_NAME, src);
            }

        }

        public GameObject GetSource(string path)
        {
            // Transform.Find accepts a slash-separated path relative to this object and returns
            // null when nothing matches.
            Transform trans = TF.Find(path);
            if (trans != null)
            {
                return trans.gameObject;
            }
            return null;
        }

        public GameObject GetStartPoint()
        {
            GameObject src = GetSource(START_POINT_NAME);
            if (src != null)
            {
                // The clone is a new scene object with no parent, and the template stays in place.
                return GameObject.Instantiate(src) as GameObject;
            }
            return null;
        }

        public GameObject GetUnitListItem()
        {
            GameObject src = GetSource(UNIT_LISTITEM_NAME);
            if (src != null)
            {
                return GameObject.Instantiate(src) as GameObject;
            }
            return null;
        }


        public EditorSelectionBox GetSelectionBox()
        {
            GameObject src = GetSource(SELECTION_BOX_NAME);
            if (src != null)
            {
                GameObject box = GameObject.Instantiate(src) as GameObject;
                box.name = "SelectionBox";
                return box.GetComponent<EditorSelectionBox>();
            }
            return null;
        }

        public void SaveSelectedMark(EditorSeletedMark mark)
        {
            mark.Parent = cache;
            // Resets the scale to 1 so that a reused mark does not keep the size it last had.
            mark.SetSize(1);
            selectedMarkCache.Enqueue(mark);
        }

        public EditorSeletedMark GetSelectedMark()
        {
            // Queued marks come back in the order they were saved.
            if (selectedMarkCache.Count > 0)
            {
                return selectedMarkCache.Dequeue();
            }
            // A new mark is cloned only when the queue is empty, from the template at
            // "Stage/SelectedMark"; the method returns null if that child is missing.
            GameObject src = GetSource(SELECTED_MARK_NAME);
            if (src != null)
            {
                return (GameObject.Instantiate(src) as GameObject).GetComponent<EditorSeletedMark>();
            }
            return null;
        }

    }
}
