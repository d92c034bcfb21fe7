// Stand-in for Unity's immediate-mode GUI (UnityEngine.GUI and its styles). Nothing is rendered:
// each OnGUI pass records what it draws, and a button answers a tap that the host made.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public static class GUI
    {
        public delegate void WindowFunction(int id);

        private static readonly Stack<Tuple<Vector2, Rect?>> groups = new Stack<Tuple<Vector2, Rect?>>();
        private static Vector2 offset;
        private static Rect? clip;
        internal static Vector2? tap;
        internal static readonly List<string> drawn = new List<string>();

        /// <summary>
        /// The matrix is stored but never applied to positions here, unlike Unity, where it
        /// transforms all GUI drawing.
        /// </summary>
        public static Matrix4x4 matrix { get; set; }
        public static Color color { get; set; }
        public static bool enabled { get; set; }
        public static int depth { get; set; }
        public static GUISkin skin { get; private set; }

        static GUI()
        {
            Reset();
        }

        internal static void Reset()
        {
            color = Color.white;
            enabled = true;
            skin = new GUISkin();
            offset = Vector2.zero;
            clip = null;
            groups.Clear();
            drawn.Clear();
            tap = null;
        }

        /// <summary>True when a tap lies inside it; the first enabled button under the tap takes it.</summary>
        public static bool Button(Rect position, string text, GUIStyle style)
        {
            // The style argument is ignored here, unlike Unity, which draws the button with it.
            var rect = Place("button", position, text, enabled ? string.Empty : " disabled");
            if (rect == null || !enabled || tap == null || !rect.Value.Contains(tap.Value)) return false;
            tap = null;
            return true;
        }

        public static void Label(Rect position, string text, GUIStyle style)
        {
            Place("label", position, text, " #" + style.normal.textColor.Hex);
        }

        public static void DrawTexture(Rect position, Texture image)
        {
            Place("texture", position, null, string.Empty);
        }

        public static Rect Window(int id, Rect clientRect, WindowFunction func, string text, GUIStyle style)
        {
            // The window function runs at once here, whereas Unity calls window functions after
            // the rest of OnGUI.
            Place("window " + id, clientRect, text, string.Empty);
            groups.Push(Tuple.Create(offset, clip));
            offset = new Vector2(offset.x + clientRect.x, offset.y + clientRect.y);
            func(id);
            EndGroup();
            return clientRect;
        }

        /// <summary>Clamps the scroll position to the content, as Unity does; what lies outside the view is not drawn.</summary>
        public static Vector2 BeginScrollView(Rect position, Vector2 scrollPosition, Rect viewRect)
        {
            scrollPosition.x = Math.Max(0, Math.Min(scrollPosition.x, viewRect.width - position.width));
            scrollPosition.y = Math.Max(0, Math.Min(scrollPosition.y, viewRect.height - position.height));
            groups.Push(Tuple.Create(offset, clip));
            clip = new Rect(offset.x + position.x, offset.y + position.y, position.width, position.height);
            offset = new Vector2(clip.Value.x - scrollPosition.x, clip.Value.y - scrollPosition.y);
            return scrollPosition;
        }

        public static void EndScrollView(bool handleScrollWheel)
        {
            EndGroup();
        }

        private static void EndGroup()
        {
            var saved = groups.Pop();
            offset = saved.Item1;
            clip = saved.Item2;
        }

        private static Rect? Place(string kind, Rect position, string text, string note)
        {
            var rect = new Rect(position.x + offset.x, position.y + offset.y, position.width, position.height);
            // Only controls wholly above or below the view are dropped; Unity also clips
            // horizontally and cuts off the part of a control outside the view.
            if (clip != null && (rect.y + rect.height <= clip.Value.y || rect.y >= clip.Value.y + clip.Value.height))
                return null;
            drawn.Add(kind + " " + rect + (string.IsNullOrEmpty(text) ? string.Empty : " \"" + text + "\"") + note);
            return rect;
        }
    }

    public sealed class GUISkin
    {
        public GUIStyle button = new GUIStyle();
    }

    public class GUIStyle
    {
        public Font font;
        public int fontSize;
        public TextAnchor alignment;
        public GUIStyleState normal = new GUIStyleState();

        public GUIStyle()
        {
        }

        public GUIStyle(GUIStyle other)
        {
            font = other.font;
            fontSize = other.fontSize;
            alignment = other.alignment;
            normal.textColor = other.normal.textColor;
        }
    }

    public sealed class GUIStyleState
    {
        public Color textColor;
    }

    public enum TextAnchor
    {
        MiddleLeft,
        MiddleCenter,
        MiddleRight
    }

    public sealed class Font : Object
    {
    }
}
