// The host's part of the start: builds each scene's objects with their inspector values, as the scene
// file would hold them, and runs frames. Shared by Program (the command loop) and the tests.
using System;
using UnityEngine;
using Knight.StageEditor;

namespace Play
{
    public static class Scenes
    {
        /// <summary>The build's levels: index 0 is the game's own entrance.</summary>
        public static readonly string[] Levels = { "Entrance" };

        /// <summary>The side scenes (each started by name; none is reached from the game).</summary>
        public static readonly string[] SideScenes = { "StageEditor", "SandBox", "MonsterDisplay", "HeroAvatarReview", "BossIntroDisplay",
            "BossIntroLocalDisplayer", "SkillScene", "SubLoadTest", "AppUpgrade", "AlipayDemo", "GAITrackerDemo",
            "LocalNotificationDemo" };

        /// <summary>The server's base URL that the Entrance object points the game at.</summary>
        public static string ServerUrl;

        /// <summary>The Entrance object's GameRunMode and isKGFDebug (the start's --mode and --kgf-debug; default Release, off).</summary>
        public static Config.RunModel RunMode;
        public static bool KGFDebug;

        /// <summary>The Entrance object's Platform, the device's too (the start's --platform; default Android).</summary>
        public static Config.Platform Platform;

        /// <summary>The Entrance object's environment (the start's --env; default Singapore, English; China reads the CN text table).</summary>
        public static Config.OperatingEnvironment Environment;

        /// <summary>The monster viewer's monster (the start's --monster; default 3001).</summary>
        public static int MonsterId = 3001;

        /// <summary>
        /// Hooks the builders to the engine (Application.LoadLevel builds the named level) and loads the
        /// scene, as a start of the application or the game's own reload does: one frame, at whose end
        /// the objects of the scene before are gone and the new scene's are built.
        /// </summary>
        public static void Start(string scene, string serverUrl, Config.RunModel runMode = Config.RunModel.Release, bool kgfDebug = false,
            Config.Platform platform = Config.Platform.Android, Config.OperatingEnvironment environment = Config.OperatingEnvironment.Singapore)
        {
            ServerUrl = serverUrl;
            RunMode = runMode;
            KGFDebug = kgfDebug;
            Platform = platform;
            Environment = environment;
            Application.platform = platform == Config.Platform.IPhone ? RuntimePlatform.IPhonePlayer : RuntimePlatform.Android;
            Engine.LevelNames = Levels;
            Engine.SceneBuilder = Build;
            Application.LoadLevel(scene);
            Engine.RunFrame();
        }

        public static void Build(string scene)
        {
            switch (scene)
            {
                case "Entrance":
                    Entrance();
                    break;
                case "StageEditor":
                    StageEditor();
                    break;
                case "SandBox":
                    SandBox();
                    break;
                case "MonsterDisplay":
                    MonsterDisplay();
                    break;
                case "HeroAvatarReview":
                    HeroAvatarReview();
                    break;
                case "BossIntroDisplay":
                    BossIntroDisplay();
                    break;
                case "BossIntroLocalDisplayer":
                    NewCamera("Main Camera", null);
                    NewEntrance<BossIntroLocalDisplayerEntrance>();
                    ActivateEntrance();
                    break;
                case "SkillScene":
                    SkillScene();
                    break;
                case "SubLoadTest":
                    NewCamera("Main Camera", null);
                    NewEntrance<SubLoadTestEntrance>().serverUrl = ServerUrl;
                    ActivateEntrance();
                    break;
                case "AppUpgrade":
                    NewCamera("Main Camera", null);
                    NewEntrance<AppUpgradeEntrance>().serverUrl = ServerUrl;
                    ActivateEntrance();
                    break;
                case "AlipayDemo":
                    NewCamera("Main Camera", null);
                    NewEntrance<AlipayDemoEntrance>().serverUrl = ServerUrl;
                    ActivateEntrance();
                    break;
                case "GAITrackerDemo":
                    NewCamera("Main Camera", null);
                    NewEntrance<GAITrackerDemoEntrance>();
                    ActivateEntrance();
                    break;
                case "LocalNotificationDemo":
                    NewCamera("Main Camera", null);
                    NewEntrance<LocalNotificationDemoEntrance>();
                    ActivateEntrance();
                    break;
                default:
                    throw new ArgumentException("no builder for scene " + scene + " (scenes: Entrance, " + string.Join(", ", SideScenes) + ")");
            }
        }

        /// <summary>
        /// The game scene: the four cameras, the UI root (UI Root/Camera/Anchor/Active|Cache), the area
        /// UI root holding the area camera and its Anchor, and the "Entrance" object with its inspector
        /// values (the chosen run mode, debug overlay flag, platform and environment).
        /// </summary>
        public static void Entrance()
        {
            Camera gameCamera = NewCamera("GameCamera", null);
            Camera effectCamera = NewCamera("EffectCamera", null);

            Camera guiCamera = NewUIRoot();

            // Inactive in the scene: Entrance.Start turns it on.
            GameObject uiAreaRoot = new GameObject("UI Area Root");
            uiAreaRoot.SetActive(false);
            Camera areaCamera = NewCamera("AreaCamera", uiAreaRoot.transform);
            NewChild("Anchor", areaCamera.transform).AddComponent<UIAnchor>();

            // Built inactive so Awake runs after the inspector values are in, as a scene load does.
            GameObject go = new GameObject("Entrance");
            go.SetActive(false);
            Entrance entrance = go.AddComponent<Entrance>();
            entrance.Platform = Platform;
            entrance.environment = Environment;
            entrance.Version = "1.0.0";
            entrance.GameRunMode = RunMode;
            entrance.isKGFDebug = KGFDebug;
            entrance.gameCamera = gameCamera;
            entrance.guiCamera = guiCamera;
            entrance.areaCamera = areaCamera;
            entrance.effectCamera = effectCamera;
            entrance.uiAreaRoot = uiAreaRoot;
            entrance.iconTex = new Texture2D(114, 114);
            entrance.iconLargeTex = new Texture2D(512, 512);
            entrance.channelId = string.Empty;
            entrance.serverUrl = ServerUrl;
            go.SetActive(true);
        }

        /// <summary>
        /// The stage editor: the main camera, the editor's UI root (UI Root/Camera/Anchor) holding one
        /// inactive panel a name (each named after its component, as EditorGUIRoot.ShowUI finds them; the setting
        /// panels' rank panels with their ten level inputs),
        /// the resource manager holding its templates (Stage/StartPoint, Stage/SelectionBox,
        /// Stage/SelectedMark, UI/UnitListItem) and its cache, and the "StageEditorMain" object.
        /// </summary>
        public static void StageEditor()
        {
            Camera mainCamera = NewCamera("Main Camera", null);

            GameObject uiRoot = new GameObject("UI Root");
            uiRoot.SetActive(false);
            Camera guiCamera = NewCamera("Camera", uiRoot.transform);
            GameObject anchor = NewChild("Anchor", guiCamera.transform);
            anchor.AddComponent<UIAnchor>();
            // The panels' widgets are prefab contents (art) the project does not hold: placeholders.
            Panel<EditorStartPanel>(anchor);
            Panel<EditorMenuPanel>(anchor);
            RankInputs(Panel<UnitSettingPanel>(anchor).rankPanel);
            RankInputs(Panel<ItemSettingPanel>(anchor).rankPanel);
            Panel<UnitReviewPanel>(anchor);
            Panel<StartPosPanel>(anchor);
            Panel<LauncherPanel>(anchor);
            Panel<EditorGroupSetPanel>(anchor);
            EditorGUIRoot guiRoot = uiRoot.AddComponent<EditorGUIRoot>();
            guiRoot.Anchor = anchor.transform;
            uiRoot.SetActive(true);

            GameObject res = new GameObject("EditorResourceManager");
            EditorResourceManager resManager = res.AddComponent<EditorResourceManager>();
            resManager.cache = NewChild("Cache", res.transform).transform;
            GameObject stage = NewChild("Stage", res.transform);
            GameObject startPoint = NewChild("StartPoint", stage.transform);
            startPoint.AddComponent<StartPoint>();
            startPoint.AddComponent<BoxCollider>();
            GameObject box = NewChild("SelectionBox", stage.transform);
            box.AddComponent<BoxCollider>().isTrigger = true;
            box.AddComponent<Rigidbody>().isKinematic = true;
            box.AddComponent<EditorSelectionBox>();
            GameObject mark = NewChild("SelectedMark", stage.transform);
            EditorSeletedMark selectedMark = mark.AddComponent<EditorSeletedMark>();
            selectedMark.L = NewChild("L", mark.transform);
            selectedMark.R = NewChild("R", mark.transform);
            GameObject item = NewChild("UnitListItem", NewChild("UI", res.transform).transform);
            EditorUnitInfoItem info = item.AddComponent<EditorUnitInfoItem>();
            info.titleLabel = NewChild("LabelTitle", item.transform).AddComponent<UILabel>();
            info.infoLabel = NewChild("LabelInfo", item.transform).AddComponent<UILabel>();
            info.selectButton = NewChild("ButtonSelect", item.transform).AddComponent<UIButton>();
            info.selectButton.gameObject.AddComponent<UIButtonMessage>();
            // The templates' containers are inactive; a copy (at the scene root) is active.
            stage.SetActive(false);
            item.transform.parent.gameObject.SetActive(false);

            GameObject go = new GameObject("StageEditorMain");
            go.SetActive(false);
            StageEditorMain main = go.AddComponent<StageEditorMain>();
            main.guiRoot = guiRoot;
            main.mainCamera = mainCamera;
            main.resManager = resManager;
            main.serverUrl = ServerUrl;
            go.SetActive(true);
        }

        // A panel of a UI root: an inactive prefab instance under the anchor, named after its component.
        static T Panel<T>(GameObject anchor) where T : Component
        {
            GameObject go = (GameObject)UnityEngine.Object.Instantiate(Engine.NewPrefab(typeof(T).Name));
            go.name = typeof(T).Name;
            go.SetActive(false);
            go.transform.parent = anchor.transform;
            // The prefab's own component: the placeholder gives it with its widgets filled in.
            return go.GetComponent<T>();
        }

        // A rank panel's level inputs, one a rank, named "<name>_<index>" as RankLevelingPanel reads the index.
        static void RankInputs(RankLevelingPanel panel)
        {
            panel.rankLevelInputList = new System.Collections.Generic.List<UIInput>();
            for (int i = 0; i < StageEditorMain.MaxRankNum; i++)
                panel.rankLevelInputList.Add(NewChild("InputRank_" + i, panel.transform).AddComponent<UIInput>());
        }

        /// <summary>
        /// The sandbox: the game and UI cameras (the UI root as the game's), the "[ Boot Data ]" object
        /// (its values come from Assets/Sandbox/Data/ at start) and the "SandBoxEntrance" object.
        /// </summary>
        public static void SandBox()
        {
            Camera gameCamera = NewCamera("GameCamera", null);
            Camera guiCamera = NewUIRoot();
            SandBoxBootData bootData = new GameObject(SandBoxBootData.InstanceName).AddComponent<SandBoxBootData>();

            GameObject go = new GameObject("SandBoxEntrance");
            go.SetActive(false);
            SandBoxEntrance entrance = go.AddComponent<SandBoxEntrance>();
            entrance.gameCamera = gameCamera;
            entrance.guiCamera = guiCamera;
            entrance.bootData = bootData;
            entrance.serverUrl = ServerUrl;
            go.SetActive(true);
        }

        /// <summary>
        /// The monster viewer: its camera, the display controller with its hero, monster and effect
        /// layers, and the entrance with its display config (boot from the listed test server, monster
        /// MonsterId, the config's other defaults).
        /// </summary>
        public static void MonsterDisplay()
        {
            Camera camera = NewCamera("Main Camera", null);
            GameObject display = new GameObject("UnitDisplayController");
            UnitDisplayController controller = display.AddComponent<UnitDisplayController>();
            controller.sceneCamera = camera;
            controller.heroContainer = NewChild("HeroContainer", display.transform);
            controller.monsterContainer = NewChild("MonsterContainer", display.transform);
            controller.effectLayer = NewChild("EffectLayer", display.transform);

            MonsterDisplayEntrance entrance = NewEntrance<MonsterDisplayEntrance>();
            entrance.config = entrance.gameObject.AddComponent<MonsterDisplayConfig>();
            entrance.config.bootType = MonsterDisplayConfig.BootType.Local_Eric;
            entrance.config.monsterId = MonsterId;
            entrance.controller = controller;
            entrance.serverUrl = ServerUrl;
            ActivateEntrance();
        }

        /// <summary>The hero viewer: its camera, the "Main" object with the boot loader (the listed test server), the entrance.</summary>
        public static void HeroAvatarReview()
        {
            NewCamera("Main Camera", null);
            HeroAvatarReviewEntrance entrance = NewEntrance<HeroAvatarReviewEntrance>();
            entrance.bootLoader = NewMain().AddComponent<CustomBootLoader>();
            entrance.bootLoader.BootServerType = CustomBootLoader.ServerType.Local_Eric;
            entrance.serverUrl = ServerUrl;
            ActivateEntrance();
        }

        /// <summary>The boss-intro viewer: its camera, the "Main" object with the boot loader, the entrance (area 101, first boss, the listed test server).</summary>
        public static void BossIntroDisplay()
        {
            NewCamera("Main Camera", null);
            BossIntroDisplayEntrance entrance = NewEntrance<BossIntroDisplayEntrance>();
            entrance.bootLoader = NewMain().AddComponent<CustomBootLoader>();
            entrance.Server = CustomBootLoader.ServerType.Local_Eric;
            entrance.AreaNum = BossIntroDisplayEntrance.AreaEnum.Area_101;
            entrance.BossIndex = BossIntroDisplayEntrance.BossEnum.Boss1;
            entrance.serverUrl = ServerUrl;
            ActivateEntrance();
        }

        /// <summary>
        /// The skill showcase: the offline boot (OfflineEntrance, the listed test server), the skill
        /// display with its camera, layers and floor, and SkillSceneMain showing hero 1001's skill at level 1.
        /// </summary>
        public static void SkillScene()
        {
            Camera camera = NewCamera("Main Camera", null);
            GameObject boot = new GameObject("OfflineEntrance");
            boot.SetActive(false);
            OfflineEntrance offline = boot.AddComponent<OfflineEntrance>();
            offline.serverType = OfflineEntrance.ServerType.Local_Eric;
            offline.serverUrl = ServerUrl;
            boot.SetActive(true);

            GameObject display = new GameObject("HeroSkillDisplay");
            HeroSkillDisplay skill = display.AddComponent<HeroSkillDisplay>();
            skill.gameCamera = camera;
            skill.effectsLayer = NewChild("EffectsLayer", display.transform);
            skill.heroContainer = NewChild("HeroContainer", display.transform);
            skill.monsterContainer = NewChild("MonsterContainer", display.transform);
            // The display's floor, under the units' feet (HeroSkillDisplayCfg's y -7.63), tagged as the
            // ground the hero lands on (HeroStateWatcher's ray finds it by tag).
            GameObject ground = NewChild("Ground", display.transform);
            ground.tag = "ground";
            ground.transform.localPosition = new Vector3(0, -8.13f, -10);
            ground.transform.localScale = new Vector3(40, 1, 40);
            ground.AddComponent<BoxCollider>();

            SkillSceneMain main = NewEntrance<SkillSceneMain>();
            main.skillScene = skill;
            main.heroId = 1001;
            main.skillLevel = 1;
            ActivateEntrance();
        }

        // The scene's "Main" object, which the game's singletons (GameConfig, AudioController ...) join.
        static GameObject NewMain()
        {
            return new GameObject("Main");
        }

        static GameObject s_Entrance;

        // A scene's entrance object, named after its class, built inactive so its Awake runs after
        // the inspector values are in (ActivateEntrance), as a scene load does.
        static T NewEntrance<T>() where T : Component
        {
            s_Entrance = new GameObject(typeof(T).Name);
            s_Entrance.SetActive(false);
            return s_Entrance.AddComponent<T>();
        }

        static void ActivateEntrance()
        {
            s_Entrance.SetActive(true);
        }

        // The game's UI root: UI Root/Camera/Anchor/Active|Cache; returns its camera.
        static Camera NewUIRoot()
        {
            GameObject uiRoot = new GameObject("UI Root");
            Camera guiCamera = NewCamera("Camera", uiRoot.transform);
            GameObject anchor = NewChild("Anchor", guiCamera.transform);
            anchor.AddComponent<UIAnchor>();
            NewChild("Active", anchor.transform);
            NewChild("Cache", anchor.transform);
            // NGUI's UIRoot scales the root so that 768 layout units (UIElement.iScreenHeight) span the
            // screen's height, seen through its camera's orthographic size 1.
            uiRoot.transform.localScale = Vector3.one * (2f / 768f);
            return guiCamera;
        }

        static Camera NewCamera(string name, Transform parent)
        {
            GameObject go = NewChild(name, parent);
            return go.AddComponent<Camera>();
        }

        static GameObject NewChild(string name, Transform parent)
        {
            GameObject go = new GameObject(name);
            if (parent != null)
                go.transform.parent = parent;
            return go;
        }

        /// <summary>Runs frames until the condition holds or the cap is reached; true when it held.</summary>
        public static bool RunUntil(Func<bool> condition, int maxFrames)
        {
            for (int i = 0; i < maxFrames; i++)
            {
                if (condition())
                    return true;
                Engine.RunFrame();
            }
            return condition();
        }
    }
}
