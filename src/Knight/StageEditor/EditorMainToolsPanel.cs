/*
 * A tool menu whose seven buttons are found by their child names, Button0 to Button6. Each click
 * fires one EditorEventManager event, which is either a plain command or "show_ui" with an
 * EditorGUIRoot panel name, and then hides the menu. isActive follows Show and Hide so that
 * EditorMenuPanel can toggle the panel.
 */
using UnityEngine;

namespace Knight.StageEditor
{
    public class EditorMainToolsPanel : GUIBasePanel
    {
        /// <summary>
        /// OnButtonClick compares button names against these strings, so a button child renamed in
        /// the scene is left without an action.
        /// </summary>
        private const string ButtonResetName = "Button0";
        private const string ButtonHomeName = "Button1";
        private const string ButtonSaveName = "Button2";
        private const string ButtonMonsterName = "Button3";
        private const string ButtonItemName = "Button4";
        private const string ButtonPosName = "Button5";
        private const string ButtonLauncherName = "Button6";
        bool isActive = false;

        /// <summary>
        /// Reflects only calls made through this class's Show and Hide, not the GameObject's active
        /// state.
        /// </summary>
        public bool IsActive
        {
            get { return isActive; }
        }

        public override void Show()
        {
            isActive = true;
            base.Show();
        }

        public override void Hide()
        {
            isActive = false;
            base.Hide();
        }

        void Awake()
        {
            BindAssets();
        }


        void BindAssets()
        {
            BindButtonEvent(ButtonResetName, "OnButtonClick");
            BindButtonEvent(ButtonHomeName, "OnButtonClick");
            BindButtonEvent(ButtonSaveName, "OnButtonClick");
            BindButtonEvent(ButtonItemName, "OnButtonClick");
            BindButtonEvent(ButtonMonsterName, "OnButtonClick");
            BindButtonEvent(ButtonPosName, "OnButtonClick");
            BindButtonEvent(ButtonLauncherName, "OnButtonClick");
        }

        void OnButtonClick(GameObject btn)
        {
            // Every branch hides the panel after firing, so one click both triggers the action and
            // closes the menu; a name not listed does nothing.
            switch (btn.name)
            {
                case ButtonResetName:
                    EditorEventManager.FireEvent("restart_game");
                    Hide();
                    break;
                case ButtonHomeName:
                    // Three buttons send "show_ui" with a panel name as data instead of a command
                    // of their own.
                    EditorEventManager.FireEvent("show_ui", EditorGUIRoot.UI_EDITOR_START);
                    Hide();
                    break;
                case ButtonSaveName:
                    EditorEventManager.FireEvent("save_config");
                    Hide();
                    break;
                case ButtonItemName:
                    EditorEventManager.FireEvent("add_item");
                    Hide();
                    break;
                case ButtonMonsterName:
                    EditorEventManager.FireEvent("add_monster");
                    Hide();
                    break;
                case ButtonPosName:
                    EditorEventManager.FireEvent("show_ui", EditorGUIRoot.UI_SATRT_POS);
                    Hide();
                    break;
                case ButtonLauncherName:
                    EditorEventManager.FireEvent("show_ui", EditorGUIRoot.UI_LAUNCHER);
                    Hide();
                    break;
            }
        }
    }
}
