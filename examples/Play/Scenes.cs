// The host's part of the start: builds each scene's objects with their inspector values, as the scene
// file would hold them, and runs frames. Shared by Program (the command loop) and the tests.
using System;
using UnityEngine;

namespace Play
{
    public static class Scenes
    {
        /// <summary>The build's levels: index 0 is the game's own entrance.</summary>
        public static readonly string[] Levels = { "Entrance" };

        /// <summary>The server's base URL that the Entrance object points the game at.</summary>
        public static string ServerUrl;

        /// <summary>
        /// Hooks the builders to the engine (Application.LoadLevel builds the named level) and loads the
        /// scene, as a start of the application or the game's own reload does: one frame, at whose end
        /// the objects of the scene before are gone and the new scene's are built.
        /// </summary>
        public static void Start(string scene, string serverUrl)
        {
            ServerUrl = serverUrl;
            Application.platform = RuntimePlatform.Android;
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
                default:
                    throw new ArgumentException("no builder for scene " + scene);
            }
        }

        /// <summary>
        /// The game scene: the four cameras, the UI root (UI Root/Camera/Anchor/Active|Cache), the area
        /// UI root holding the area camera and its Anchor, and the "Entrance" object with its inspector
        /// values (release run mode, Android, the game's default environment and language).
        /// </summary>
        public static void Entrance()
        {
            Camera gameCamera = NewCamera("GameCamera", null);
            Camera effectCamera = NewCamera("EffectCamera", null);

            GameObject uiRoot = new GameObject("UI Root");
            Camera guiCamera = NewCamera("Camera", uiRoot.transform);
            GameObject anchor = NewChild("Anchor", guiCamera.transform);
            anchor.AddComponent<UIAnchor>();
            NewChild("Active", anchor.transform);
            NewChild("Cache", anchor.transform);

            // Inactive in the scene: Entrance.Start turns it on.
            GameObject uiAreaRoot = new GameObject("UI Area Root");
            uiAreaRoot.SetActive(false);
            Camera areaCamera = NewCamera("AreaCamera", uiAreaRoot.transform);
            NewChild("Anchor", areaCamera.transform).AddComponent<UIAnchor>();

            // Built inactive so Awake runs after the inspector values are in, as a scene load does.
            GameObject go = new GameObject("Entrance");
            go.SetActive(false);
            Entrance entrance = go.AddComponent<Entrance>();
            entrance.Platform = Config.Platform.Android;
            entrance.Version = "1.0.0";
            entrance.GameRunMode = Config.RunModel.Release;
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
