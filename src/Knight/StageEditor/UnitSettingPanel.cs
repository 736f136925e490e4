/*
 * Tracks the monster named by the "select_monster_object" editor event, which reaches OnEvent only
 * after Show has subscribed. OnTargetSet fills the inputs and points the move pad at the monster.
 * From then on, Update and the scale input write straight into its CfgMonsterVO. Close, copy,
 * change and delete go out as EditorEventManager events. Rank leveling round-trips through
 * RankLevelingPanel, whose callback stores the result back into the config.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Knight.StageEditor
{
    /// <summary>
    /// Settings of the selected monster, the monster counterpart of ItemSettingPanel. While a
    /// monster is targeted its position is written into its CfgMonsterVO every frame, because the
    /// save writes that config, not the transform. The buttons send the copy, change-id, delete and
    /// rank-level edits.
    /// </summary>
    public class UnitSettingPanel : GUIBasePanel
    {
        public UIInput inputId;
        public UIInput inputScale;

        public GameObject ButtonClose;
        public GameObject ButtonCopy;
        public GameObject ButtonChange;
        public GameObject ButtonDelete;
        public GameObject ButtonRankLeveling;

        public RankLevelingPanel rankPanel;
        public EditorMovePad movePad;

        /// <summary>
        /// These two fields are set together, so a non-null targetObject means selectMonster is
        /// non-null. Update, the scale submit and the edit buttons rely on this.
        /// </summary>
        private GameObject targetObject;
        private Monster selectMonster;

        private void Awake()
        {
            BindButtonEvent(ButtonClose, "OnButtonClick");
            BindButtonEvent(ButtonCopy, "OnButtonClick");
            BindButtonEvent(ButtonChange, "OnButtonClick");
            BindButtonEvent(ButtonDelete, "OnButtonClick");
            BindButtonEvent(ButtonRankLeveling, "OnButtonClick");
            inputScale.onSubmit = OnInputScaleSubmit;
        }

        private void Update()
        {
            if (targetObject != null)
            {
                CfgMonsterVO vo = selectMonster.cfgMonsterVO;
                Vector3 pos = targetObject.transform.localPosition;
                // Formatting with "F2" and parsing again keeps two decimals: 1.23456 becomes
                // "1.23" and then 1.23.
                vo.PosX = double.Parse(pos.x.ToString("F2"));
                vo.PosY = double.Parse(pos.y.ToString("F2"));
                vo.PosZ = double.Parse(pos.z.ToString("F2"));
            }
        }

        public override void Show()
        {
            base.Show();
            gameObject.transform.localPosition = Vector3.zero;
            // Removing before adding keeps repeated Show calls from subscribing twice, which would
            // run OnTargetSet twice per event.
            EditorEventManager.OnEvent -= OnEvent;
            EditorEventManager.OnEvent += OnEvent;
            // The rank panel is hidden both on show and on hide, so it never stays open across
            // selections.
            rankPanel.Hide();
        }

        public override void Hide()
        {
            rankPanel.Hide();
            base.Hide();
        }

        private void OnEvent(string type, object data)
        {
            if (type == "select_monster_object")
            {
                OnTargetSet((GameObject)data);
            }
        }

        private void OnTargetSet(GameObject target)
        {
            // A target without Monster clears targetObject, so Update stops writing and every
            // button after Copy returns early.
            selectMonster = target.GetComponent<Monster>();
            if (selectMonster == null)
            {
                targetObject = null;
                return;
            }
            targetObject = target;
            movePad.targetObject = target;
            inputId.text = selectMonster.cfgMonsterVO.MonsterId.ToString();
            inputScale.text = selectMonster.cfgMonsterVO.Scale.ToString("F2");
        }

        private void OnButtonClick(GameObject button)
        {
            // Close and Copy work with no target; Change, Delete and Rank Leveling come after the
            // null check and need one.
            if (button == ButtonClose)
            {
                Hide();
                EditorEventManager.FireEvent("show_ui", "EditorMenuPanel");
            }
            else if (button == ButtonCopy)
            {
                Hide();
                EditorEventManager.FireEvent("duplicate_selected_object");
            }
            else if (targetObject == null)
            {
                return;
            }
            else if (button == ButtonChange)
            {
                // The editor swaps the monster for the typed id and selects the new one again.
                int newId;
                // A non-numeric id is ignored and no event is sent.
                if (int.TryParse(inputId.text, out newId))
                {
                    EditorEventManager.FireEvent("reset_selected_object", newId);
                }
            }
            else if (button == ButtonDelete)
            {
                EditorEventManager.FireEvent("delete_monster", targetObject);
                Hide();
            }
            else if (button == ButtonRankLeveling)
            {
                CfgMonsterVO vo = selectMonster.cfgMonsterVO;
                rankPanel.targetType = RankLevelingPanel.Type.Monster;
                rankPanel.targetId = vo.MonsterId;
                // The config stores rank levels as a string. The panel edits them as a list and
                // hands the result to OnGetRankLeveling, which turns it back into a string.
                rankPanel.rankLevelList = UTools.StringToIntList(vo.RankLevel);
                rankPanel.onSubmitData = OnGetRankLeveling;
                rankPanel.Show();
            }
        }

        private void OnInputScaleSubmit(string value)
        {
            float scale;
            // "1.234" is stored and applied as 1.23, and the input is rewritten to show "1.23".
            // SetScale gets the stored, rounded value.
            if (targetObject != null && float.TryParse(value, out scale))
            {
                selectMonster.cfgMonsterVO.Scale = double.Parse(scale.ToString("F2"));
                selectMonster.SetScale(selectMonster.cfgMonsterVO.Scale);
                inputScale.text = scale.ToString("F2");
            }
        }

        private void OnGetRankLeveling(List<int> rankLeveling)
        {
            selectMonster.cfgMonsterVO.RankLevel = UTools.IntListToString(rankLeveling);
        }
    }
}
