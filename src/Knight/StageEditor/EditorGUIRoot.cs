/*
 * Owns the stage editor's panels, which sit as children of Anchor and are looked up by name. Awake
 * records the single instance and hides every child, so panels appear only through ShowUI. ShowUI
 * and HideUI keep _guiShowList of what they have shown so that HideAll can hide them together.
 * ShowUI also keeps the unit and item setting panels from being open at once. A full-screen
 * collider mask is created at start and toggled separately.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
namespace Knight.StageEditor
{
    public class EditorGUIRoot : MonoBehaviour
    {
        public const string UI_EDITOR_MENU = "EditorMenuPanel";
        public const string UI_UNIT_SETTING = "UnitSettingPanel";
        public const string UI_ITEM_SETTING = "ItemSettingPanel";
        public const string UI_EDITOR_START = "EditorStartPanel";
        public const string UI_UNIT_REVIEW = "UnitReviewPanel";
        public const string UI_SATRT_POS = "StartPosPanel";
        public const string UI_LAUNCHER = "LauncherPanel";
        public const string UI_GROUP_SET = "EditorGroupSetPanel";
        public Transform Anchor;


        GUIBaseAsset _curGUI;
        static EditorGUIRoot _instance;
        GameObject stageMask;

        List<GUIBaseAsset> _guiShowList;

        /// <summary>
        /// Set only in Awake, so reading it earlier logs an error and returns null.
        /// </summary>
        public static EditorGUIRoot Instance
        {
            get
            {
                if (_instance == null)
                    Debug.LogError("Editor GUIRoot was missing!!!!");
                return _instance;
            }
        }

        public Transform FindAssetByName(string name)
        {
            return Anchor.FindChild(name);
        }

        /// <summary>
        /// GetComponent with a string finds a component by its type name. ShowUI and HideUI pass
        /// the same name twice, so each panel child must be named after its component type; for
        /// example, a child named "UnitReviewPanel" must hold a UnitReviewPanel.
        /// </summary>
        public Component FindAssetComponent(string transformName, string componentName)
        {
            Transform t = FindAssetByName(transformName);
            if (t != null)
            {
                return t.GetComponent(componentName);
            }
            else
            {
                Debug.LogWarning("Can't find assets from anchor: " + transformName);
                return null;
            }

        }



        public void ShowUI(string name)
        {
            ShowUI(name, null);
        }

        public void ShowUI(string name, object data)
        {
            GUIBaseAsset tmp = FindAssetComponent(name, name) as GUIBaseAsset;
            if (tmp != null)
            {
                _curGUI = tmp;
                _curGUI.Show();
            }
            else
            {
                Debug.LogError("Can't Find UI: " + name);
            }

            // Showing the unit settings hides the item settings and the reverse, and the review
            // panel gets its list only when data is given.
            switch (name)
            {
                case UI_EDITOR_START:

                    break;
                case UI_UNIT_SETTING:
                    HideUI(UI_ITEM_SETTING);
                    break;
                case UI_ITEM_SETTING:
                    HideUI(UI_UNIT_SETTING);
                    break;
                case UI_UNIT_REVIEW:
                    if (data != null)
                    {
                        // The cast throws if data is not a List<EditorUnitListItemVO>.
                        List<EditorUnitListItemVO> list = (List<EditorUnitListItemVO>)data;
                        _curGUI.GetComponent<UnitReviewPanel>().InitListData(list);
                    }
                    break;
                default:
                    break;

            }
            // The list holds each panel once, however often it is shown.
            if (_guiShowList.IndexOf(_curGUI) == -1)
            {
                _guiShowList.Add(_curGUI);
            }

        }

        public void HideUI(string name)
        {
            GUIBaseAsset tmp = FindAssetComponent(name, name) as GUIBaseAsset;
            if (tmp != null)
            {
                tmp.Hide();
                if (_guiShowList.IndexOf(tmp) > -1)
                {
                    _guiShowList.Remove(tmp);
                }

            }
        }


        /// <summary>
        /// The list holds only panels shown through ShowUI and not since passed to HideUI, so a
        /// panel that hides itself stays listed until this runs.
        /// </summary>
        public void HideAll()
        {
            for (int i = 0, imax = _guiShowList.Count; i < imax; i++)
            {
                GUIBaseAsset tmp = _guiShowList[i];
                tmp.Hide();
            }
            _guiShowList.Clear();
        }


        public void ShowStageMask()
        {
            stageMask.SetActive(true);
        }

        public void HideStageMask()
        {
            stageMask.SetActive(false);
        }



        void Awake()
        {
            _instance = this;
            Init();
        }

        void Init()
        {
            this.gameObject.name = "EditorGUIRoot";
            _guiShowList = new List<GUIBaseAsset>();
            if (Anchor != null)
            {
                foreach (Transform t in Anchor)
                {
                    t.gameObject.SetActive(false);
                }
            }
            else
            {
                Debug.Log("Can't Find Anchor!");
            }
            stageMask = CreateStageMask();
            stageMask.SetActive(false);
        }


        /// <summary>
        /// Made with no parent, so its position and scale are world values: a 500 by 500 box
        /// collider at z -30.
        /// </summary>
        GameObject CreateStageMask()
        {
            GameObject mask = new GameObject("ScreenMask"); ;
            mask.transform.localPosition = new Vector3(0, 0, -30);
            mask.transform.localScale = new Vector3(500, 500, 10);
            mask.AddComponent<BoxCollider>();
            return mask;
        }


    }
}
