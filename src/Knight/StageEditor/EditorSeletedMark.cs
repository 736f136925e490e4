/*
 * A marker placed on a selected object. TF caches the transform, the Parent setter re-parents the
 * marker and zeroes its local position, and the position and size setters change only x and y.
 */
using UnityEngine;
namespace Knight.StageEditor
{
    public class EditorSeletedMark : MonoBehaviour
    {
        public GameObject L;
        public GameObject R;
        Transform tf;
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


        void Start()
        {

        }

        public void SetLocalPos(Vector3 pos)
        {
            // Keeps the current z so that moving the mark does not change its depth.
            TF.localPosition = new Vector3(pos.x, pos.y, TF.localPosition.z);
        }

        public void SetSize(float size)
        {
            // Uses the same value on x and y, with z fixed at 1; the pool resets it to 1.
            TF.localScale = new Vector3(size, size, 1);
        }
    }
}
