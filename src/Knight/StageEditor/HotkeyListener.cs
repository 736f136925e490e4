using UnityEngine;

namespace Knight.StageEditor
{
    /// <summary>
    /// Keyboard state for the editor's modifier keys; it exists only while a battle is edited.
    /// </summary>
    public class HotkeyListener : MonoBehaviour
    {
        /// <summary>
        /// True while the key is held down.
        /// </summary>
        public bool IsKeyDown(KeyCode key)
        {
            return Input.GetKey(key);
        }
    }
}
