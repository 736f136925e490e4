// The start: dotnet run --project examples/Play -- <scene> [--server URL] [--mode Manually|Debug|AdHoc|Release|QATest] [--kgf-debug]
// [--platform Android|IPhone] [--env Singapore|China] [--monster ID] (the monster viewer's monster; default 3001)
// (--mode and --kgf-debug set the Entrance scene's GameRunMode and isKGFDebug; default Release, off;
// --platform the Entrance scene's Platform and the device's; default Android; --env its environment; default Singapore).
// Starts the server stand-in on a free loopback port (unless --server is given), builds the scene and runs
// frames while reading commands from standard input: frames N, tap <object path>, drag <object path> <dx> <dy>,
// pinch <object path> <d>, key <KeyCode>, type <text>, pause, resume, press <OnGUI button text>, dump, quit. It stops at the end of input.
using System;
using UnityEngine;

namespace Play
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            string scene = "Entrance", serverUrl = null;
            Config.RunModel runMode = Config.RunModel.Release;
            bool kgfDebug = false;
            Config.Platform platform = Config.Platform.Android;
            Config.OperatingEnvironment environment = Config.OperatingEnvironment.Singapore;
            for (int i = 0; i < args.Length; i++)
            {
                if (args[i] == "--server" && i + 1 < args.Length) serverUrl = args[++i];
                else if (args[i] == "--mode" && i + 1 < args.Length) runMode = (Config.RunModel)Enum.Parse(typeof(Config.RunModel), args[++i], true);
                else if (args[i] == "--kgf-debug") kgfDebug = true;
                else if (args[i] == "--platform" && i + 1 < args.Length) platform = (Config.Platform)Enum.Parse(typeof(Config.Platform), args[++i], true);
                else if (args[i] == "--env" && i + 1 < args.Length) environment = (Config.OperatingEnvironment)Enum.Parse(typeof(Config.OperatingEnvironment), args[++i], true);
                else if (args[i] == "--monster" && i + 1 < args.Length) Scenes.MonsterId = int.Parse(args[++i]);
                else scene = args[i];
            }
            GameServer.Server server = null;
            if (serverUrl == null)
            {
                server = new GameServer.Server();
                server.Start(0);
                serverUrl = server.BaseUrl;
                Console.WriteLine("server stand-in: " + serverUrl);
            }
            Scenes.Start(scene, serverUrl, runMode, kgfDebug, platform, environment);

            string line;
            while (!Application.quitRequested && (line = Console.ReadLine()) != null)
            {
                string[] words = line.Trim().Split(new[] { ' ' }, 2, StringSplitOptions.RemoveEmptyEntries);
                if (words.Length == 0) continue;
                string rest = words.Length > 1 ? words[1] : string.Empty;
                switch (words[0])
                {
                    case "frames":
                        int n;
                        int.TryParse(rest, out n);
                        for (int i = 0; i < n && !Application.quitRequested; i++)
                            Engine.RunFrame();
                        break;
                    case "tap":
                        if (!Host.Tap(rest)) Console.WriteLine("no active object at " + rest);
                        break;
                    case "drag":
                        // A finger drag from the object: NGUI's messages, and finger 0 moved over frames (Host.Drag).
                        string[] d = rest.Split(' ');
                        float dx = 0, dy = 0;
                        if (d.Length < 3 || !float.TryParse(d[d.Length - 2], out dx) || !float.TryParse(d[d.Length - 1], out dy)
                            || !Host.Drag(string.Join(" ", d, 0, d.Length - 2), dx, dy))
                            Console.WriteLine("drag <active object path> <dx> <dy>");
                        break;
                    case "pinch":
                        // Two fingers on the object moved apart by d pixels (together when d < 0) (Host.Pinch).
                        int sp = rest.LastIndexOf(' ');
                        float pd;
                        if (sp < 0 || !float.TryParse(rest.Substring(sp + 1), out pd) || !Host.Pinch(rest.Substring(0, sp), pd))
                            Console.WriteLine("pinch <active object path> <d>");
                        break;
                    case "key":
                        KeyCode key;
                        if (!Enum.TryParse(rest, out key)) { Console.WriteLine("no key " + rest); break; }
                        Input.PressKey(key);
                        Engine.RunFrame();
                        Input.ReleaseKey(key);
                        break;
                    case "type":
                        // Characters typed on the keyboard: a selected (tapped) UIInput takes them in the next frame.
                        Input.inputString = rest;
                        Engine.RunFrame();
                        break;
                    case "pause":
                    case "resume":
                        // The device sends the game to the background, or brings it back.
                        Host.Pause(words[0] == "pause");
                        break;
                    case "press":
                        // An OnGUI button (the side scenes' demos): pressed in the next frame's OnGUI pass.
                        Host.PressButton(rest);
                        Engine.RunFrame();
                        break;
                    case "dump":
                        Console.Write(Host.Dump());
                        break;
                    case "quit":
                        if (server != null) server.Stop();
                        return 0;
                    default:
                        Console.WriteLine("commands: frames N, tap <path>, drag <path> <dx> <dy>, pinch <path> <d>, key <KeyCode>, type <text>, pause, resume, press <button text>, dump, quit");
                        break;
                }
            }
            if (Application.quitRequested) Console.WriteLine("the game quit");
            if (server != null) server.Stop();
            return 0;
        }
    }
}
