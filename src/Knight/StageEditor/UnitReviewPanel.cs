/*
 * Shows a pickable list of monster or item units for the stage editor. InitListData destroys any
 * earlier rows, builds one row per VO under the grid and titles the panel from the first entry's
 * type. Picking a row fires a select event matching that VO's type, passes the VO, then hides the
 * panel, which also hides the stage mask. The close button instead fires a hide_ui event naming
 * this panel.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Knight.StageEditor
{
    public class UnitReviewPanel : GUIBasePanel
    {
        public UIGrid uiGridNode;
        public UILabel titleLabel;

        public GameObject closeButton;

        private const string CloseButtonName = "CloseButton";

        private List<EditorUnitListItemVO> voList;
        private List<GameObject> itemList;

        private UnityEngine.Object itemObjectSample;

        public override void Show()
        {
            // Recentres the panel within its parent before it is shown.
            transform.localPosition = Vector3.zero;
            base.Show();
        }

        public override void Hide()
        {
            // Every close through Hide, including after a selection, also clears the stage mask.
            EditorGUIRoot.Instance.HideStageMask();
            base.Hide();
        }

        public void InitListData(List<EditorUnitListItemVO> list)
        {
            // Destroys rows from an earlier call so the grid holds only rows for this list.
            CleanItemList();

            this.voList = list;
            foreach (var vo in voList)
            {
                GameObject item = EditorResourceManager.Instance.GetUnitListItem();
                EditorUnitInfoItem script = item.GetComponent<EditorUnitInfoItem>();
                script.InitItem(vo);
                script.onSelectItem = OnItemSelected;
                item.name = "item_" + vo.index;
                // Assigning transform.parent keeps the world transform, so scale and position are
                // reset next to sit as a grid cell.
                item.transform.parent = this.uiGridNode.transform;
                item.transform.localScale = Vector3.one;
                item.transform.localPosition = Vector3.zero;
                itemList.Add(item);
            }
            // Flags the grid to lay out the new rows.
            this.uiGridNode.repositionNow = true;

            // The title comes from the first entry only, so a list is expected to hold one type.
            switch (voList[0].type)
            {
                case EditorUnitListItemVO.Type.Monster:
                    titleLabel.text = "Add Monster to Stage";
                    break;
                case EditorUnitListItemVO.Type.Item:
                    titleLabel.text = "Add Item to Stage";
                    break;
            }
        }

        private void Awake()
        {
            itemObjectSample = Resources.Load("EditorUnitListItem");
            this.BindButtonEvent(closeButton, "OnButtonClick");
        }

        private void OnButtonClick(GameObject btn)
        {
            switch (btn.name)
            {
                // Buttons are matched by GameObject name, so the bound button must be named
                // CloseButton.
                case CloseButtonName:
                    EditorEventManager.FireEvent("hide_ui", "UnitReviewPanel");
                break;
            }
        }

        private void OnItemSelected(int index)
        {
            Debug.Log("SelectItem: " + index);
            EditorUnitListItemVO vo = voList[index];
            if (vo != null)
            {
                switch (vo.type)
                {
                    case EditorUnitListItemVO.Type.Monster:
                        EditorEventManager.FireEvent("select_monster_id", vo);
                        break;
                    case EditorUnitListItemVO.Type.Item:
                        EditorEventManager.FireEvent("select_item_id", vo);
                        break;
                }
            }
            // The panel hides even when the entry at that index is null.
            Hide();
        }

        private void CleanItemList()
        {
            if (this.itemList != null)
            {
                while (itemList.Count > 0)
                {
                    GameObject item = itemList[0];
                    itemList.RemoveAt(0);

                    GameObject.Destroy(item);
                }
            }

            // On the first call itemList is null, so this only creates the list that InitListData
            // fills.
            itemList = new List<GameObject>();
        }
    }
}
