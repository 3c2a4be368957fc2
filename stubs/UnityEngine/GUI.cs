// Stand-in for the game engine's immediate-mode GUI (see README.md): no pixels; the text a frame's
// OnGUI draws is kept for the host to print, and a button the host names is clicked once.
using System;
using System.Collections.Generic;
using System.Text;

namespace UnityEngine
{
    public class ScriptableObject : Object
    {
        public static T CreateInstance<T>() where T : ScriptableObject, new() { return new T(); }
    }

    public sealed class RectOffset
    {
        public int left, right, top, bottom;
        public RectOffset(int left, int right, int top, int bottom) { this.left = left; this.right = right; this.top = top; this.bottom = bottom; }
    }

    public sealed class GUIStyleState
    {
        public Color textColor = Color.black;
    }

    public sealed class GUIStyle
    {
        public GUIStyleState normal = new GUIStyleState();
        public int fontSize;
        public RectOffset border = new RectOffset(0, 0, 0, 0);
    }

    public sealed class GUISkin : ScriptableObject
    {
        public GUIStyle label = new GUIStyle();
        public GUIStyle button = new GUIStyle();
        public GUIStyle window = new GUIStyle();
    }

    public sealed class GUIContent
    {
        public string text;
        public GUIContent(string text) { this.text = text; }
    }

    public sealed class GUILayoutOption { }

    public static class GUI
    {
        internal static readonly StringBuilder drawn = new StringBuilder();
        internal static string lastFrame = "";
        internal static string click;
        private static int depth, horizontal;
        private static readonly StringBuilder row = new StringBuilder();

        public delegate void WindowFunction(int id);

        public static GUISkin skin = new GUISkin();
        public static Color contentColor = Color.white;

        internal static void BeginFrame()
        {
            drawn.Clear();
            row.Clear();
            depth = horizontal = 0;
        }

        internal static void EndFrame()
        {
            lastFrame = drawn.ToString();
            click = null;
        }

        /// <summary>One line a control, or one line the controls between two group boundaries of a horizontal group.</summary>
        internal static void Draw(string text)
        {
            row.Append(row.Length > 0 ? " " : "").Append(text);
            if (horizontal == 0) Break();
        }

        private static void Break()
        {
            if (row.Length > 0) drawn.Append(' ', depth * 2).AppendLine(row.ToString());
            row.Clear();
        }

        internal static void Horizontal(int change)
        {
            Break();
            horizontal = Math.Max(0, horizontal + change);
        }

        internal static void Indent(int change)
        {
            Break();
            depth = Math.Max(0, depth + change);
        }


        /// <summary>
        /// Does nothing in this stub, whereas Unity lets the user drag the window by the given
        /// area.
        /// </summary>
        public static void DragWindow(Rect position) { }
    }

    public static class GUILayoutUtility
    {
        /// <summary>
        /// Always the unit rect at the origin in this stub, whereas Unity returns the rect of the
        /// last control GUILayout placed.
        /// </summary>
        public static Rect GetLastRect() { return new Rect(0, 0, 1, 1); }
    }

    public static class GUILayout
    {
        public static Rect Window(int id, Rect screenRect, GUI.WindowFunction func, string text)
        {
            GUI.Draw("[" + text + "]");
            GUI.Indent(1);
            func(id);
            GUI.Indent(-1);
            return screenRect;
        }

        public static void Label(string text) { GUI.Draw(text); }

        public static bool Button(string text)
        {
            GUI.Draw("[ " + text + " ]");
            if (GUI.click != text) return false;
            GUI.click = null;
            return true;
        }

        public static bool Button(GUIContent content) { return Button(content.text); }

        /// <summary>
        /// The position comes back unchanged here, since nothing scrolls, whereas Unity returns the
        /// position after the user's scrolling.
        /// </summary>
        public static Vector2 BeginScrollView(Vector2 scrollPosition) { return scrollPosition; }
        public static void EndScrollView() { }
        public static void BeginHorizontal() { GUI.Horizontal(1); }
        public static void EndHorizontal() { GUI.Horizontal(-1); }
        public static void BeginVertical(params GUILayoutOption[] options) { GUI.Indent(1); }
        public static void EndVertical() { GUI.Indent(-1); }
        public static void FlexibleSpace() { }
        public static void Space(float pixels) { }
        public static GUILayoutOption Width(float width) { return new GUILayoutOption(); }
    }
}
