// Stand-in for Unity's immediate-mode GUI (UnityEngine): every control drawn in a frame is recorded
// so the start program can print it, and a control answers a click the start program queued for
// its text. Styles, skins, the matrix and textures are held and otherwise ignored.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public sealed class GUIStyleState
    {
        public Color textColor;
    }

    public sealed class GUIStyle
    {
        public GUIStyleState normal = new GUIStyleState();
        /// <summary>
        /// Unity looks up a style of this name in the current skin; this stub returns a blank style
        /// whatever the name.
        /// </summary>
        public static implicit operator GUIStyle(string name) => new GUIStyle();
    }

    public sealed class GUISkin : Object
    {
    }

    public enum EventType
    {
        MouseDown, MouseUp, MouseDrag, KeyDown, KeyUp, ScrollWheel, Repaint, Layout
    }

    public sealed class Event
    {
        public EventType type = EventType.Repaint;
        /// <summary>
        /// Unity sets Event.current to each event in turn, such as Layout, Repaint or MouseDown;
        /// here it is one fixed event that stays Repaint.
        /// </summary>
        public static Event current { get; } = new Event();
    }

    public static class GUIUtility
    {
        public static int hotControl;
    }

    /// <summary>One control drawn in the last frame.</summary>
    public sealed class GuiControl
    {
        public string Kind, Text, Window;
        public bool Enabled;
        public float Top;
        public Color? TextColor;
        public override string ToString() => (Window == null ? "" : "[" + Window + "] ") + Kind + " \"" + Text + "\"" + (Enabled ? "" : " (off)") + (TextColor == null ? "" : " (" + TextColor + ")") + (Top < 0 ? " (scrolled by " + -Top + ")" : "");
    }

    public static class GUI
    {
        private static List<GuiControl> drawing = new List<GuiControl>();
        private static string window;
        private static int sliderIndex;

        public static GUISkin skin;
        public static Matrix4x4 matrix;
        public static bool enabled = true;
        public static bool changed;

        public delegate void WindowFunction(int id);

        /// <summary>The controls drawn in the last frame, in order.</summary>
        public static List<GuiControl> Controls { get; private set; } = new List<GuiControl>();

        /// <summary>The text of the control to click in the next frame; cleared when a control takes it.</summary>
        public static string PendingClick;

        /// <summary>Values the start program set for the next frame: a slider's by its order, the text fields'.</summary>
        public static readonly Dictionary<int, float> PendingSliders = new Dictionary<int, float>();
        public static string PendingText;

        internal static void EndFrame() => Controls = drawing;

        internal static void BeginFrame()
        {
            drawing = new List<GuiControl>();
            sliderIndex = 0;
            enabled = true;
        }

        private static void Record(string kind, string text, GUIStyle style = null, float top = 0) =>
            drawing.Add(new GuiControl { Kind = kind, Text = text, Enabled = enabled, Window = window, Top = top, TextColor = style?.normal.textColor.a > 0 ? style.normal.textColor : (Color?)null });

        private static bool Clicked(string text)
        {
            if (!enabled || PendingClick == null || PendingClick != text) return false;
            PendingClick = null;
            return true;
        }

        public static void Label(Rect r, string text) => Record("label", text, null, r.y);
        public static void Label(Rect r, string text, GUIStyle style) => Record("label", text, style);
        public static void Box(Rect r, string text) => Record("box", text);
        public static void Box(Rect r, Texture image) => Record("image", image ? image.name : string.Empty);

        public static bool Button(Rect r, string text) => Button(r, text, null);

        public static bool Button(Rect r, string text, GUIStyle style)
        {
            Record("button", text);
            return Clicked(text);
        }

        public static bool Toggle(Rect r, bool value, string text)
        {
            Record("toggle", (value ? "[x] " : "[ ] ") + text);
            return Clicked(text) ? !value : value;
        }

        public static int SelectionGrid(Rect r, int selected, string[] texts, int xCount) => SelectionGrid(r, selected, texts, xCount, null);

        /// <summary>Returns the index it was given unless one of its cells is clicked.</summary>
        public static int SelectionGrid(Rect r, int selected, string[] texts, int xCount, GUIStyle style)
        {
            int result = selected;
            for (int i = 0; i < texts.Length; i++)
            {
                Record("grid", (i == selected ? "(*) " : "( ) ") + texts[i]);
                if (Clicked(texts[i])) result = i;
            }
            return result;
        }

        public static float HorizontalSlider(Rect r, float value, float min, float max)
        {
            if (enabled && PendingSliders.TryGetValue(sliderIndex, out float v))
            {
                PendingSliders.Remove(sliderIndex);
                value = Mathf.Clamp(v, min, max);
                changed = true;
            }
            sliderIndex++;
            Record("slider", value.ToString("0.00"));
            return value;
        }

        public static string TextField(Rect r, string text)
        {
            if (enabled && PendingText != null)
            {
                text = PendingText;
                PendingText = null;
                changed = true;
            }
            Record("textfield", text);
            return text;
        }

        public static Rect Window(int id, Rect r, WindowFunction func, string title)
        {
            Record("window", title);
            string outer = window;
            window = title;
            func(id);
            window = outer;
            return r;
        }

        /// <summary>
        /// Unity lets the window be dragged by the mouse; this stub does nothing.
        /// </summary>
        public static void DragWindow()
        {
        }

        /// <summary>
        /// Unity returns the scroll position after the user scrolls; this stub returns the given
        /// value unchanged.
        /// </summary>
        public static Vector2 BeginScrollView(Rect position, Vector2 scroll, Rect view) => scroll;

        public static void EndScrollView()
        {
        }

        /// <summary>
        /// Unity offsets and clips the controls inside a group; this stub does neither.
        /// </summary>
        public static void BeginGroup(Rect r)
        {
        }

        public static void EndGroup()
        {
        }
    }
}
