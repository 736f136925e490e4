/*
 * A top-level menu with one button that toggles a child EditorMainToolsPanel. The tools panel is
 * found under the child "MainToolsPanel" and hidden at start, and showing the menu hides it again,
 * so the menu opens with the tools collapsed.
 */
using UnityEngine;

namespace Knight.StageEditor
{
    public class EditorMenuPanel : GUIBasePanel
    {
        private const string MenuButton = "MenuButton";

        EditorMainToolsPanel mainToolsPanel;


        void Awake()
        {
            InitPanel();
        }

        public override void Show()
        {

            if (mainToolsPanel)
            {
                mainToolsPanel.Hide();
            }

            base.Show();
        }

        public override void Hide()
        {
            base.Hide();
        }

        void InitPanel()
        {
            gameObject.transform.localPosition = Vector3.zero;
            BindAssets();

            // A name without a slash only matches a direct child, so the tools panel must sit
            // right under this object.
            Transform trans = gameObject.transform.FindChild("MainToolsPanel");
            mainToolsPanel = trans.GetComponent<EditorMainToolsPanel>();
            if (mainToolsPanel != null)
            {
                mainToolsPanel.Hide();
            }
        }

        void BindAssets()
        {
            BindButtonEvent(MenuButton, "OnButtonClick");
        }

        void OnButtonClick(GameObject target)
        {
            switch (target.name)
            {
                case MenuButton:
                    // IsActive decides the direction, so the menu button flips the panel on each
                    // click.
                    if (mainToolsPanel.IsActive)
                    {
                        mainToolsPanel.Hide();
                    }
                    else
                    {
                        mainToolsPanel.Show();
                    }
                    break;
            }
        }



    }
}
