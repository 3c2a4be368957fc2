// Stand-in only, not an engine type (see README.md): what the engine's host does for the
// project's code here — stepping frames with their input, registering prefabs, naming folders
// and device files, reading what the GUI and the debug lines drew and whether the application
// asked to quit.
using System.Collections.Generic;

namespace UnityEngine
{
    public static class EngineHost
    {
        private static bool firstFrame = true;

        public static string ResourcesFolder { get { return Resources.Folder; } set { Resources.Folder = value; } }
        public static string PersistentDataPath { get { return Application.persistentDataPath; } set { Application.persistentDataPath = value; } }
        public static string MicrophoneFile { get { return Microphone.file; } set { Microphone.file = value; } }
        public static string CameraImageFile { get { return WebCamTexture.file; } set { WebCamTexture.file = value; } }

        /// <summary>Values that the Android calls answer, by method or field name.</summary>
        public static IDictionary<string, string> AndroidAnswers { get { return AndroidJavaObject.answers; } }

        /// <summary>The Android calls that returned nothing, e.g. "setSystemUiVisibility(4102)".</summary>
        public static IList<string> AndroidCalls { get { return AndroidJavaObject.calls; } }

        public static bool QuitRequested { get { return Application.quitRequested; } }

        /// <summary>The text the last frame's OnGUI drew.</summary>
        public static string ScreenText { get { return GUI.lastFrame; } }

        /// <summary>The lines Debug.DrawLine drew that are still shown, oldest first.</summary>
        public static IList<(Vector3 start, Vector3 end, Color color, float until)> DebugLines { get { return Debug.lines; } }

        /// <summary>A root object outside the scene: its scripts do not run until it is instantiated.</summary>
        public static GameObject CreateAsset(string name) { return new GameObject(name) { isAsset = true }; }

        public static void RegisterPrefab(string path, GameObject prefab)
        {
            prefab.isAsset = true;
            Resources.registered[path] = prefab;
        }

        /// <summary>The pointer for the next frames: screen pixels, origin bottom left, button 0 held or not.</summary>
        public static void Pointer(float x, float y, bool held)
        {
            Input.mousePosition = new Vector3(x, y, 0);
            Input.held = held;
        }

        public static void KeyDown(KeyCode key) { Input.keyDown = key; }

        /// <summary>The GUI button with this text is clicked in the next frame.</summary>
        public static void ClickButton(string text) { GUI.click = text; }

        /// <summary>Runs one frame of a fixed time step.</summary>
        public static void Frame()
        {
            if (!firstFrame) Time.time += Time.deltaTime;
            firstFrame = false;
            Debug.lines.RemoveAll(line => line.until < Time.time);
            Scene.Frame();
            Input.wasHeld = Input.held;
            Input.keyDown = KeyCode.None;
        }
    }
}
