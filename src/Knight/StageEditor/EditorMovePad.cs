/*
 * Moves targetObject in world space through four step buttons and three typed coordinates. Every
 * change goes through SetTagretPos, which reports the change as a delta to onTargetMove before
 * moving the target. Update writes the target's current position back into the inputs each frame.
 * Because the listener receives how far the target moved, it can move other objects by the same
 * amount.
 */
using UnityEngine;

namespace Knight.StageEditor
{
    public class EditorMovePad : GUIBasePanel
    {
        public GameObject targetObject;
        public GameObject buttonUp;
        public GameObject buttonDown;
        public GameObject buttonLeft;
        public GameObject buttonRight;

        public UIInput inputX;
        public UIInput inputY;
        public UIInput inputZ;
        /// <summary>
        /// World units added or subtracted per button click.
        /// </summary>
        public float moveInc = 0.1f;

        public delegate void OnTargetMoveHandler(Vector3 delta);
        public OnTargetMoveHandler onTargetMove;

        void Awake()
        {
            InitAssets();
        }

        void InitAssets()
        {
            BindButtonEvent(buttonUp, "OnMoveControl");
            BindButtonEvent(buttonDown, "OnMoveControl");
            BindButtonEvent(buttonLeft, "OnMoveControl");
            BindButtonEvent(buttonRight, "OnMoveControl");

            inputX.onSubmit = OnSubmitX;
            inputY.onSubmit = OnSubmitY;
            inputZ.onSubmit = OnSubmitZ;
        }

        /// <summary>
        /// Up and down change y, left and right change x, and z is kept; for example, at (1, 2, 0)
        /// with moveInc 0.1, Up asks for (1, 2.1, 0).
        /// </summary>
        void OnMoveControl(GameObject target)
        {
            if (targetObject == null)
            {
                return;
            }

            // Reads the world position, not the local one, so steps are in world units whatever
            // the parents' transforms are.
            float x = targetObject.transform.position.x;
            float y = targetObject.transform.position.y;
            float z = targetObject.transform.position.z;
            if (target == buttonUp)
            {
                y += moveInc;
            }
            else if (target == buttonDown)
            {
                y -= moveInc;
            }
            else if (target == buttonLeft)
            {
                x -= moveInc;
            }
            else if (target == buttonRight)
            {
                x += moveInc;
            }
            SetTagretPos(new Vector3(x, y, z));
        }

        void OnSubmitX(string str)
        {
            float value = float.NaN;
            float.TryParse(str, out value);
            SetTargetX(value);
        }

        void OnSubmitY(string str)
        {
            float value = float.NaN;
            float.TryParse(str, out value);
            SetTargetY(value);
        }

        void OnSubmitZ(string str)
        {
            float value = float.NaN;
            float.TryParse(str, out value);
            SetTargetZ(value);
        }


        /// <summary>
        /// Keeps y and z from the current position and replaces only x; a NaN value leaves x
        /// unchanged, so the call then moves nothing.
        /// </summary>
        void SetTargetX(float value)
        {
            if (targetObject == null)
            {
                return;
            }
            float x = targetObject.transform.position.x;
            float y = targetObject.transform.position.y;
            float z = targetObject.transform.position.z;

            if (!float.IsNaN(value))
            {
                x = value;
            }

            SetTagretPos(new Vector3(x, y, z));
        }

        void SetTargetY(float value)
        {
            if (targetObject == null)
            {
                return;
            }
            float x = targetObject.transform.position.x;
            float y = targetObject.transform.position.y;
            float z = targetObject.transform.position.z;

            if (!float.IsNaN(value))
            {
                y = value;
            }
            SetTagretPos(new Vector3(x, y, z));
        }

        void SetTargetZ(float value)
        {
            if (targetObject == null)
            {
                return;
            }
            float x = targetObject.transform.position.x;
            float y = targetObject.transform.position.y;
            float z = targetObject.transform.position.z;

            if (!float.IsNaN(value))
            {
                z = value;
            }
            SetTagretPos(new Vector3(x, y, z));
        }


        void SetTagretPos(Vector3 pos)
        {
            if (targetObject == null)
            {
                return;
            }

            // The delta is taken before the move because the new position overwrites the old one;
            // going from (1, 2, 0) to (1, 2.1, 0) gives (0, 0.1, 0).
            Vector3 dis = pos - targetObject.transform.position;

            if (onTargetMove != null)
            {
                // The listener runs before the target moves, so it still sees the old position.
                onTargetMove(dis);
            }

            targetObject.transform.position = pos;

        }

        void Update()
        {
            if (targetObject == null)
            {
                return;
            }

            // A selected input is skipped so that typing is not overwritten every frame; the
            // others show two decimals, so 1.234 becomes "1.23".
            if (!inputX.selected)
            {
                inputX.text = targetObject.transform.position.x.ToString("F2");
            }
            if (!inputY.selected)
            {
                inputY.text = targetObject.transform.position.y.ToString("F2");
            }
            if (!inputZ.selected)
            {
                inputZ.text = targetObject.transform.position.z.ToString("F2");
            }

        }

    }
}
