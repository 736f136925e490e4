/*
 * Runs the stage editor's start screen, where the user drills down through four cascading popup
 * lists: area type, area id, stage id, then battle id. Awake binds each list to its handler and
 * builds an index of area ids grouped by the first digit of the id. Each handler parses the chosen
 * string, fills the next list and preselects its first entry; if there is nothing to show, it
 * hides the lower controls. Choosing a stage sets up the boss battle panel, and choosing a battle
 * loads that battle's config into a new EditorConfig.sceneVO. OnEditBattle then copies the current
 * selection into sceneVO and fires an editor event.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Knight;
using Knight.StageEditor;

namespace Knight.StageEditor
{
    /// <summary>
    /// Editor start panel.
    /// </summary>
    public class EditorStartPanel : GUIBasePanel
    {
        /// <summary>
        /// Hex colour codes placed inside "[RRGGBB]...[-]" label markup to colour parts of the
        /// battle panel titles.
        /// </summary>
        public const string COLOR_RED = "FF0000";
        public const string COLOR_GREEN = "66FF00";
        public const string COLOR_GOLD = "FFCC00";
        public const string COLOR_BLUE = "66CCFF";

        public BattleInfoPanel NormalBattleInfoPanel;
        public BattleInfoPanel BossBattleInfoPanel;

        public UIPopupList ListAreaType;
        public UIPopupList ListAreaId;
        public UIPopupList ListStageId;
        public UIPopupList ListBattleId;

        public UILabel LabelVersion;

        private List<AreaVO> areaVoList;
        private List<StageVO> _curStageVoList;
        private List<BattleVO> _curBattleVoList;
        
        /// <summary>
        /// AreaTypeList keeps each distinct first digit of the area ids in first-seen order, and
        /// AreaIdLib maps each of those digit strings to a List&lt;string&gt; of its area ids.
        /// </summary>
        private List<string> AreaTypeList;
        private Hashtable AreaIdLib;

        private int resourceId;

        private int bossBattleId;
        private int bossResourceId;
        
        private CfgBattleVO curCfgBattleVO;

        /// <summary>
        /// The current selection at each level, with -1 (set in the constructor) meaning nothing
        /// has been chosen yet.
        /// </summary>
        private int areaType;
        private int areaId;
        private int stageId;
        private int battleId;
        
        public EditorStartPanel() 
        {
            areaType = -1;
            areaId = -1;
            stageId = -1;
            battleId = -1;
        }

        public override void Show() 
        {
            // The panel is moved back to its parent's origin before it is shown, and the stage
            // mask is shown with it; Hide removes the mask again.
            gameObject.transform.localPosition = Vector3.zero;

            base.Show();

            EditorGUIRoot.Instance.ShowStageMask();
        }

        public override void Hide() {
            base.Hide();

            EditorGUIRoot.Instance.HideStageMask();
        }
        
        private void Awake()
        {
            // The events are bound before the lists are filled, so setting the first selections
            // can reach the handlers.
            InitAssets();
            InitPanelData();
        }

        private void InitAssets() {
            BindPopListEvent(ListAreaType, "OnAreaTypeSelected");
            BindPopListEvent(ListAreaId, "OnAreaIdSelected");
            BindPopListEvent(ListStageId, "OnStageIdSelected");
            BindPopListEvent(ListBattleId, "OnBattleIdSelected");

            NormalBattleInfoPanel.OnEditBattle = OnEditBattle;
            BossBattleInfoPanel.OnEditBattle = OnEditBattle;

            ListStageId.gameObject.SetActive(false);

            ShowVersionInfo();
        }

        private void InitPanelData() 
        {
            // The area index is built only once; later calls reuse it and only refill the area
            // type list.
            if (AreaTypeList == null) {
                InitAreaData();
            }

            InitAreaTypeList();
        }

        // For Area, Stage, Battle
        private void InitAreaData() 
        {
            areaVoList = GameConfig.areaList;

            AreaIdLib = new Hashtable();
            AreaTypeList = new List<string>();

            for (int i = 0, max = areaVoList.Count; i < max; i++) 
            {
                AreaVO vo = areaVoList[i];
                // The area type is the first character of the id, so area 2003 goes under type
                // "2".
                string typeStr = vo.Id.ToString().Substring(0, 1);

                if (!AreaTypeList.Contains(typeStr)) 
                {
                    AreaTypeList.Add(typeStr);
                }

                if (!AreaIdLib.ContainsKey(typeStr)) 
                {
                    AreaIdLib[typeStr] = new List<string>();
                }

                List<string> list = AreaIdLib[typeStr] as List<string>;

                if (list == null) 
                {
                    list = new List<string>();
                }

                string useId = vo.Id.ToString();

                // Duplicate ids are skipped, so each area id appears once under its type, in
                // config order.
                if (!list.Contains(useId)) 
                {
                    list.Add(useId);
                }
            }
        }

        private void ShowVersionInfo() 
        {
            LabelVersion.text = "Ver: 0.2.1";
        }

        // === Init Area ===
        private void InitAreaTypeList() {
            if (AreaTypeList.Count > 0) {
                ListAreaType.items = AreaTypeList;
                ListAreaType.selection = AreaTypeList[0];
            } else {
                // With no areas in the config, a single "----" placeholder is shown instead of an
                // empty list.
                ListAreaType.items = new List<string>() { "----" };
                ListAreaType.selection = ListAreaType.items[0];
            }
        }

        private void OnAreaTypeSelected(string type) 
        {
            // areaType stores the parsed number, while AreaIdLib is still looked up by the
            // original string key.
            areaType = int.Parse(type);

            List<string> list = AreaIdLib[type] as List<string>;

            if (list != null && list.Count > 0) 
            {
                ListAreaId.items = list;
                ListAreaId.selection = list[0];

                ListAreaId.gameObject.SetActive(true);
            } 
            else 
            {
                ListAreaId.gameObject.SetActive(false);

                AreaErrorHideAll();
            }
        }

        // === Init Stage ===
        private void OnAreaIdSelected(string id) 
        {
            areaId = int.Parse(id);

            // The area is looked up again in GameConfig by its parsed id, not taken from
            // areaVoList.
            AreaVO vo = GameConfig.GetAreaById(areaId);

            if (vo != null && vo.StageList != null && vo.StageList.Count > 0) 
            {
                InitStageList(vo.StageList);
                ListStageId.gameObject.SetActive(true);
            } 
            else 
            {
                AreaErrorHideAll();
            }
        }

        private void InitStageList(List<StageVO> list) 
        {
            List<string> stageIdList = new List<string>();
            
            for (int i = 0, max = list.Count; i < max; i++) 
            {
                string stageId = list[i].Id.ToString();
                stageIdList.Add(stageId);
            }

            ListStageId.items = stageIdList;
            // The first stage is preselected; the caller only calls this after checking that the
            // list is not empty.
            ListStageId.selection = stageIdList[0];
        }

        // === Init Battle ===
        private void OnStageIdSelected(string id) 
        {
            stageId = int.Parse(id);

            StageVO vo = GameConfig.GetStageById(stageId);

            Debug.Log("Init [" + stageId + "] Battle List: " + (vo != null && vo.BattleList != null ? vo.BattleList.Count : 0));
            
            if (vo != null && vo.BattleList != null && vo.BattleList.Count > 0) 
            {
                InitBattleList(vo.BattleList);
                ListBattleId.gameObject.SetActive(true);

                // The boss battle comes from the stage's BossBattleId; the boss panel is shown
                // only when GameConfig has a battle with that id, and it uses that battle's
                // ResourceId.
                bossBattleId = vo.BossBattleId;
                BattleVO bossVoItem = GameConfig.GetBattleById(bossBattleId);
                
                if (bossVoItem != null)
                {
                    bossResourceId = bossVoItem.ResourceId;
                
                    InitBossBattleInfo();
                }
                else
                {
                    Debug.Log("Stage [" + stageId + "] as no RNBoss!!");

                    BossBattleInfoPanel.gameObject.SetActive(false);
                }
            } 
            else 
            {
                // A stage with no battles hides the battle list and both info panels.
                ListBattleId.gameObject.SetActive(false);

                NormalBattleInfoPanel.gameObject.SetActive(false);

                BossBattleInfoPanel.gameObject.SetActive(false);
            }
        }

        /// <summary>
        /// Fills the battle id list.
        /// </summary>
        /// <param name="list">List.</param>
        private void InitBattleList(List<BattleVO> list) 
        {
            List<string> battleIdList = new List<string>();

            for (int i = 0, max = list.Count; i < max; i++) 
            {
                string battleId = list[i].Id.ToString();
                battleIdList.Add(battleId);
            }
            
            ListBattleId.items = battleIdList;
            ListBattleId.selection = battleIdList[0];
        }

        private void OnBattleIdSelected(string id) 
        {
            battleId = int.Parse(id);

            InitBattleJSONData(battleId);
            InitNormalBattleInfo();
        }
        
        // BattleId, and load the battle config file
        private void InitBattleJSONData(int battleId) 
        {
            // sceneVO is replaced on every battle selection, so settings from the previous battle
            // do not carry over; cfgBattleVO is set only when the battle file loads.
            EditorConfig.sceneVO = new EditorSceneVO();
            
            CfgBattleVO cfgBattleVO = UFactory.CreateCfgBattleVOFromFile(battleId);
            
            // The resource id is chosen in order: BattleVO.ResourceId if it is above 0, else the
            // file's CfgBattleVO.ResourceId, else the battle id itself. For example, battle 10203
            // with both values at 0 gets 10203. If the file fails to load, the value stays 0.
            resourceId = 0;
            
            if (cfgBattleVO != null) 
            {
                BattleVO vo = GameConfig.GetBattleById(battleId);
                Debug.Log("BattleVO: " + vo);

                if (vo != null)
                {
                    if (vo.ResourceId > 0)
                    {
                        resourceId = vo.ResourceId;
                        Debug.Log("[1] Use BattleVO Resource ID: " + vo.ResourceId);
                    }
                    else
                    {
                        resourceId = cfgBattleVO.ResourceId;
                        Debug.Log("[2] Use CfgBattleVO Resource ID: " + resourceId);
                    }
                }

                if (resourceId == 0)
                {
                    resourceId = battleId;
                    
                    Debug.Log("[3] Use Default Resource ID: " + resourceId);
                }
                
                EditorConfig.sceneVO.cfgBattleVO = cfgBattleVO;
            }
        }

        private void InitNormalBattleInfo()
        {   
            string title = "[" + COLOR_BLUE + "]" + "Stage Battle" + "[-] >>>  [" + COLOR_GREEN + "]Battle: " + battleId + "[-]";
            
            // Characters 3 and 4 of the stage id are read, so stage 10150 gives "50" and forces
            // resource 1001. This overrides whatever InitBattleJSONData chose, and a stage id
            // shorter than five characters makes Substring throw.
            int num = int.Parse(stageId.ToString().Substring(3, 2));

            if (num == 50) 
            {
                resourceId = 1001;
            }
            
            // The panel stores the resource id it is given, and OnEditBattle later reads it back
            // from the panel.
            NormalBattleInfoPanel.InitBattleInfo(title, battleId, resourceId);
            NormalBattleInfoPanel.gameObject.SetActive(true);
        }
        
        private void InitBossBattleInfo()
        {
            // The boss title uses red and gold, while the normal battle title uses blue and green,
            // so the two panels can be told apart.
            string title = "[" + COLOR_RED + "]Random Boss[-] >>>  [" + COLOR_GOLD + "]Battle: " + bossBattleId + "[-]";
            
            BossBattleInfoPanel.InitBattleInfo(title, bossBattleId, bossResourceId);
            BossBattleInfoPanel.gameObject.SetActive(true);
        }

        /// <summary>
        /// Hides every control below the area id list, for when an area type or area has nothing to
        /// choose.
        /// </summary>
        private void AreaErrorHideAll() 
        {
            ListStageId.gameObject.SetActive(false);
            ListBattleId.gameObject.SetActive(false);

            NormalBattleInfoPanel.gameObject.SetActive(false);

            BossBattleInfoPanel.gameObject.SetActive(false);
        }

        /// <summary>
        /// The clicked panel passes itself in. Comparing it by reference decides whether the normal
        /// or the boss battle id is written and which event fires. Area and stage always come from
        /// the current selection. This writes into the sceneVO created by the latest battle
        /// selection.
        /// </summary>
        private void OnEditBattle(BattleInfoPanel panel) 
        {
            Debug.Log("OnEditBattle: " + panel.name);

            if (panel == NormalBattleInfoPanel) 
            {
                EditorConfig.sceneVO.areaId = areaId;
                EditorConfig.sceneVO.stageId = stageId;
                EditorConfig.sceneVO.battleId = battleId;
                EditorConfig.sceneVO.resourceId = panel.resourceId;
                
                EditorEventManager.FireEvent("start_edit_battle");
            } 
            else if (panel == BossBattleInfoPanel) 
            {
                EditorConfig.sceneVO.areaId = areaId;
                EditorConfig.sceneVO.stageId = stageId;
                EditorConfig.sceneVO.battleId = bossBattleId;
                EditorConfig.sceneVO.resourceId = panel.resourceId;

                EditorEventManager.FireEvent("start_edit_boss_battle");
            }
        }
    }
}
