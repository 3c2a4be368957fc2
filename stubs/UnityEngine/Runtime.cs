// Stand-in for the game engine's Debug, Application, Time, Input, Screen, Random and attributes
// (see README.md): logs go to standard output and the log callback, debug lines are kept for the
// host; the host sets the rest.
using System;

namespace UnityEngine
{
    public enum LogType { Error, Assert, Warning, Log, Exception }

    public enum RuntimePlatform { OSXEditor, OSXPlayer, WindowsPlayer, WindowsEditor, IPhonePlayer, Android, LinuxPlayer }

    public enum KeyCode { None, Backspace = 8, Tab = 9, Return = 13, Escape = 27, Space = 32 }

    public static class Debug
    {
        private static void Write(LogType type, object message, string stackTrace)
        {
            string text = message == null ? "Null" : message.ToString();
            Console.WriteLine(type + ": " + text.Replace("\r", "").Replace("\n", " | "));
            Application.Notify(text, stackTrace, type);
        }

        public static void Log(object message) { Write(LogType.Log, message, ""); }
        public static void LogWarning(object message) { Write(LogType.Warning, message, ""); }
        public static void LogError(object message) { Write(LogType.Error, message, ""); }
        public static void LogException(Exception exception) { Write(LogType.Exception, exception.GetType().Name + ": " + exception.Message, exception.StackTrace ?? ""); }

        internal static readonly System.Collections.Generic.List<(Vector3 start, Vector3 end, Color color, float until)> lines = new System.Collections.Generic.List<(Vector3, Vector3, Color, float)>();

        /// <summary>Draws no pixels: the line is kept for the host while the engine would show it, duration seconds.</summary>
        public static void DrawLine(Vector3 start, Vector3 end, Color color, float duration = 0f, bool depthTest = true) { lines.Add((start, end, color, Time.time + duration)); }
    }

    public static class Application
    {
        public delegate void LogCallback(string condition, string stackTrace, LogType type);

        private static LogCallback callback;

        public static string persistentDataPath { get; internal set; } = ".";
        public static string streamingAssetsPath { get { return System.IO.Path.Combine(System.IO.Path.GetDirectoryName(Resources.Folder), "StreamingAssets"); } }
        /// <summary>
        /// Fixed values: the platform always reads as a Linux player and isEditor is always false,
        /// where Unity reports where the code actually runs.
        /// </summary>
        public static RuntimePlatform platform { get { return RuntimePlatform.LinuxPlayer; } }
        public static bool isEditor { get { return false; } }
        internal static bool quitRequested;

        public static void RegisterLogCallback(LogCallback handler) { callback = handler; }

        internal static void Notify(string condition, string stackTrace, LogType type)
        {
            LogCallback handler = callback;
            if (handler == null) return;
            try { handler(condition, stackTrace, type); }
            catch (Exception e) { Console.WriteLine("Exception: log callback failed: " + e.Message); }
        }

        /// <summary>
        /// Only sets a flag for the host; in a Unity player, Quit ends the application.
        /// </summary>
        public static void Quit() { quitRequested = true; }
    }

    public static class Time
    {
        public static float deltaTime { get; internal set; } = 1f / 30f;
        public static float time { get; internal set; }
    }

    public static class Input
    {
        internal static bool held, wasHeld;
        internal static KeyCode keyDown;

        public static Vector3 mousePosition { get; internal set; }
        /// <summary>
        /// Only the left button (0) is tracked, so any other button always reads false; Unity
        /// reports every button.
        /// </summary>
        public static bool GetMouseButtonDown(int button) { return button == 0 && held && !wasHeld; }
        public static bool GetMouseButton(int button) { return button == 0 && held; }
        public static bool GetMouseButtonUp(int button) { return button == 0 && !held && wasHeld; }
        public static bool GetKeyDown(KeyCode key) { return key == keyDown && key != KeyCode.None; }
    }

    public static class Screen
    {
        public static int width { get; internal set; } = 1280;
        public static int height { get; internal set; } = 720;
    }

    public static class Random
    {
        private static System.Random generator = new System.Random(0);
        private static int seedValue;

        public static int seed { get { return seedValue; } set { seedValue = value; generator = new System.Random(value); } }
        public static float value { get { return (float)generator.NextDouble(); } }
    }

    public static class Handheld
    {
        /// <summary>Vibrates nothing: there is no device.</summary>
        public static void Vibrate() { }
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true, Inherited = true)]
    public sealed class RequireComponent : Attribute
    {
        public Type m_Type0;
        public RequireComponent(Type requiredComponent) { m_Type0 = requiredComponent; }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class SerializeField : Attribute { }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class HideInInspector : Attribute { }
}
