// The start (see README.md): does the engine host's part and no more. Builds the object TORRALIN
// with the project's managers, registers the ARCamera prefab, then runs frames while it reads host
// events from standard input, one a line.
using System;
using System.IO;
using System.Linq;
using TORRALIN.Unity;
using UnityEngine;

namespace TORRALIN.Player
{
    /// <summary>
    /// Builds the scene's one object, then turns host events into pointer, key, tracking and button
    /// input on EngineHost, each followed by engine frames. Main stores the command-line options on
    /// EngineHost before Start, because the managers wake inside Start. Main then reads standard
    /// input until it ends or the application asks to quit, and hands each line to Execute. All
    /// state between these calls lives in EngineHost's static properties and in the scene.
    /// </summary>
    public static class Player
    {
        /// <summary>The scene's one object, its Manager told the document before it wakes.</summary>
        public static GameObject Start(string documentPath)
        {
            // The prefab is registered before any manager exists, so a script that loads this path
            // while waking can already find it.
            EngineHost.RegisterPrefab("Prefabs/ARCamera", ARCameraPrefab.Create());
            var torralin = new GameObject("TORRALIN");
            // The object stays inactive while its components are added, so none of them wakes
            // before RootDocumentPath is set; SetActive(true) then wakes them all at once.
            torralin.SetActive(false);
            torralin.AddComponent<Manager>().RootDocumentPath = documentPath;
            torralin.AddComponent<InputManager>();
            torralin.AddComponent<OutputManager>();
            torralin.AddComponent<MetricsManager>();
            torralin.AddComponent<AugmentedReality>();
            torralin.AddComponent<DebugConsole>();
            torralin.SetActive(true);
            // One frame runs before the object is returned, so the first host event meets a scene
            // that has already stepped once.
            EngineHost.Frame();
            return torralin;
        }

        /// <summary>Screen pixels of the named object, seen by the camera that draws its layer.</summary>
        public static Vector3 ScreenPoint(string name)
        {
            GameObject target = GameObject.Find(name);
            if (target == null) throw new ArgumentException("No object named " + name);
            // Only a camera whose culling mask is exactly the target's layer bit matches: layer 8
            // needs mask 256, and a camera that draws several layers is passed over. If no camera
            // matches, First throws.
            Camera camera = UnityEngine.Object.FindObjectsOfType<Camera>().First(c => c.cullingMask == 1 << target.layer);
            return camera.WorldToScreenPoint(target.transform.position);
        }

        /// <summary>Carries out one host event; false once the application has quit.</summary>
        public static bool Execute(string line)
        {
            // The line is split on whitespace into at most two words, so "tap Start Button" gives
            // "tap" and the object name "Start Button" with its space kept.
            string[] words = line.Trim().Split((char[])null, 2, StringSplitOptions.RemoveEmptyEntries);
            // Blank lines and lines that begin with # do nothing and count as success.
            if (words.Length == 0 || words[0].StartsWith("#")) return true;
            string argument = words.Length > 1 ? words[1] : "";
            // Only pointer events carry coordinates, separated by single spaces: "press 120 80"
            // gives x 120 and y 80. A bad number throws before any frame runs.
            float[] xy = words[0] == "press" || words[0] == "drag" || words[0] == "release"
                ? argument.Split(' ').Select(float.Parse).ToArray() : null;
            switch (words[0])
            {
                case "frames":
                    // "frames 0" or a negative count runs no frame, and the loop stops early once
                    // a frame asks to quit.
                    for (int i = int.Parse(argument); i > 0 && !EngineHost.QuitRequested; i--) EngineHost.Frame();
                    break;
                case "tap":
                    Vector3 point = ScreenPoint(argument);
                    // A tap holds the button for one frame and releases it in the next. The second
                    // frame is skipped if the first one asked to quit.
                    EngineHost.Pointer(point.x, point.y, true);
                    EngineHost.Frame();
                    EngineHost.Pointer(point.x, point.y, false);
                    if (!EngineHost.QuitRequested) EngineHost.Frame();
                    break;
                case "press":
                case "drag":
                case "release":
                    // Press and drag leave the button held for later frames; release lets it go.
                    // Each of them steps one frame.
                    EngineHost.Pointer(xy[0], xy[1], words[0] != "release");
                    EngineHost.Frame();
                    break;
                case "key":
                    // The argument must be a KeyCode member name such as "Escape".
                    // EngineHost.Frame clears the key after the frame, so it counts for one frame
                    // only.
                    EngineHost.KeyDown((KeyCode)Enum.Parse(typeof(KeyCode), argument));
                    EngineHost.Frame();
                    break;
                case "found":
                case "lost":
                    // Every trackable with that name changes status. If none has the name, only
                    // the frame runs.
                    foreach (TrackableBehaviour trackable in UnityEngine.Object.FindObjectsOfType<TrackableBehaviour>().Where(t => t.TrackableName == argument))
                        trackable.ChangeStatus(words[0] == "found" ? TrackableBehaviour.Status.TRACKED : TrackableBehaviour.Status.NOT_FOUND);
                    EngineHost.Frame();
                    break;
                case "button":
                    EngineHost.ClickButton(argument);
                    EngineHost.Frame();
                    EngineHost.Frame();
                    break;
                case "screen":
                    // Writes the text that the last frame's GUI drew, with no newline added.
                    Console.Write(EngineHost.ScreenText);
                    break;
                default:
                    // Main catches this, prints the message and goes on with the next line.
                    throw new ArgumentException("Unknown host event: " + line);
            }
            return !EngineHost.QuitRequested;
        }

        /// <summary>player [--data DIR] [--microphone WAV] [--camera IMAGE] DOCUMENT</summary>
        public static int Main(string[] args)
        {
            string document = null;
            for (int i = 0; i < args.Length; i++)
            {
                // Each option takes the next argument as its value. Any other argument becomes the
                // document, and the last one given wins.
                if (args[i] == "--data") EngineHost.PersistentDataPath = args[++i];
                else if (args[i] == "--microphone") EngineHost.MicrophoneFile = args[++i];
                else if (args[i] == "--camera") EngineHost.CameraImageFile = args[++i];
                else document = args[i];
            }
            if (document == null)
            {
                Console.Error.WriteLine("usage: player [--data DIR] [--microphone WAV] [--camera IMAGE] DOCUMENT");
                // Exit code 2 means no document was named.
                return 2;
            }
            // The data folder is created before Start, so the managers can write into it as soon
            // as they wake.
            Directory.CreateDirectory(EngineHost.PersistentDataPath);
            Start(document);
            string line;
            while (!EngineHost.QuitRequested && (line = Console.ReadLine()) != null)
            {
                // Each event is echoed with "> " to standard output, so the events appear in the
                // output next to what the "screen" events print.
                Console.WriteLine("> " + line);
                try
                {
                    Execute(line);
                }
                catch (Exception exception)
                {
                    // A failed event prints its message to standard error and does not end the
                    // run. Execute's result is not needed here because the loop checks
                    // QuitRequested itself.
                    Console.Error.WriteLine(exception.Message);
                }
            }
            // Returns 0 even if some events failed.
            return 0;
        }
    }
}
