// Stands in for Unity's engine: immediate-mode GUI. Nothing is drawn or laid out; each OnGUI pass
// records the labels, buttons and images it draws, and a button clicked by the host returns true once.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Texture : Object
    {
    }

    public class Texture2D : Texture
    {
    }

    public class GUIStyleState
    {
        public Texture2D background;
    }

    public class GUIStyle
    {
        public string name = string.Empty;
        public float fixedWidth;
        public float fixedHeight;
        public GUIStyleState normal = new GUIStyleState();
        public GUIStyleState active = new GUIStyleState();
        public GUIStyleState hover = new GUIStyleState();
        public GUIStyleState focused = new GUIStyleState();

        public GUIStyle()
        {
        }

        public GUIStyle(GUIStyle other)
        {
            name = other.name;
            fixedWidth = other.fixedWidth;
            fixedHeight = other.fixedHeight;
            normal.background = other.normal.background;
            active.background = other.active.background;
            hover.background = other.hover.background;
            focused.background = other.focused.background;
        }
    }

    public class GUIContent
    {
        public string text;
        public Texture image;

        public GUIContent(string text) : this(text, null) { }

        public GUIContent(string text, Texture image)
        {
            this.text = text;
            this.image = image;
        }
    }

    public sealed class GUILayoutOption
    {
    }

    public enum EventType
    {
        Repaint
    }

    public class Event
    {
        public EventType type = EventType.Repaint;

        /// <summary>
        /// One shared event that always reports Repaint in this stub, unlike Unity, where
        /// Event.current changes with each layout, input and repaint event.
        /// </summary>
        public static Event current = new Event();
    }

    public static class GUI
    {
        internal static List<string> drawn = new List<string>();
        static List<string> drawing = new List<string>();
        internal static string click;
        static bool clicked;

        public static Matrix4x4 matrix = Matrix4x4.TRS(Vector3.zero, Quaternion.identity, new Vector3(1, 1, 1));

        /// <summary>Whether a rect, scaled by the GUI matrix, shows on the screen.</summary>
        static bool Shows(Rect r)
        {
            float s = matrix.scale;
            return r.x * s < Screen.width && (r.x + r.width) * s > 0 && r.y * s < Screen.height && (r.y + r.height) * s > 0;
        }

        internal static void BeginPass()
        {
            drawing = new List<string>();
        }

        internal static void EndPass()
        {
            drawn = drawing;
            if (clicked)
            {
                click = null;
                clicked = false;
            }
        }

        /// <summary>Names a drawing by its text, else its image, else its style; blank when none.</summary>
        internal static string Name(string text, Texture image, GUIStyle style)
        {
            if (!string.IsNullOrEmpty(text))
            {
                return text;
            }
            if (image != null)
            {
                return image.name;
            }
            return style == null ? string.Empty : style.name;
        }

        internal static void Record(string kind, string name)
        {
            if (!string.IsNullOrEmpty(name))
            {
                drawing.Add(kind + ": " + name);
            }
        }

        internal static bool Press(string name)
        {
            Record("button", name);
            if (click != null && !clicked && click == name)
            {
                clicked = true;
                return true;
            }
            return false;
        }

        public static void Label(Rect position, string text, GUIStyle style)
        {
            if (Shows(position))
            {
                Record("label", Name(text, null, style));
            }
        }

        public static bool Button(Rect position, string text, GUIStyle style)
        {
            // In this stub a button returns true only when the host has named it as the click, and
            // then at most once, and never while its rect lies off the screen; Unity returns true
            // when the user clicks it.
            return Shows(position) && Press(Name(text, null, style));
        }

        public static bool Button(Rect position, Texture image, GUIStyle style)
        {
            return Shows(position) && Press(Name(null, image, style));
        }

        /// <summary>Recorded with the part of the texture shown, as a bar or gauge reads.</summary>
        public static void DrawTextureWithTexCoords(Rect position, Texture image, Rect texCoords)
        {
            if (image != null)
            {
                Record("image", image.name + " " + (texCoords.width * texCoords.height).ToString("0%"));
            }
        }
    }

    public static class GUILayout
    {
        public static void Label(string text, GUIStyle style, params GUILayoutOption[] options)
        {
            GUI.Record("label", GUI.Name(text, null, style));
        }

        public static void Label(GUIContent content, GUIStyle style, params GUILayoutOption[] options)
        {
            GUI.Record("label", GUI.Name(content.text, content.image, style));
        }

        public static void Label(Texture image, params GUILayoutOption[] options)
        {
            GUI.Record("label", GUI.Name(null, image, null));
        }

        public static bool Button(string text, GUIStyle style, params GUILayoutOption[] options)
        {
            return GUI.Press(GUI.Name(text, null, style));
        }

        public static bool Button(GUIContent content, GUIStyle style, params GUILayoutOption[] options)
        {
            return GUI.Press(GUI.Name(content.text, content.image, style));
        }

        /// <summary>
        /// The layout groups have empty bodies here and nothing is placed, unlike Unity, which
        /// arranges the controls between each Begin and End call.
        /// </summary>
        public static void BeginArea(Rect screenRect) { }
        public static void BeginArea(Rect screenRect, GUIStyle style) { }
        public static void EndArea() { }
        public static void BeginHorizontal(params GUILayoutOption[] options) { }
        public static void BeginHorizontal(GUIStyle style, params GUILayoutOption[] options) { }
        public static void EndHorizontal() { }
        public static void BeginVertical(params GUILayoutOption[] options) { }
        public static void BeginVertical(GUIStyle style, params GUILayoutOption[] options) { }
        public static void EndVertical() { }
        public static void FlexibleSpace() { }
        /// <summary>
        /// Hands back the given scroll position unchanged, where Unity returns it moved by the
        /// user's scrolling.
        /// </summary>
        public static Vector2 BeginScrollView(Vector2 scrollPosition, params GUILayoutOption[] options) { return scrollPosition; }
        public static void EndScrollView() { }
        /// <summary>
        /// These options ignore their argument here, while Unity's carry the size into layout.
        /// </summary>
        public static GUILayoutOption Width(float width) { return new GUILayoutOption(); }
        public static GUILayoutOption Height(float height) { return new GUILayoutOption(); }
        public static GUILayoutOption MinWidth(float minWidth) { return new GUILayoutOption(); }
    }

    public static class GUILayoutUtility
    {
        /// <summary>Nothing is laid out, so the rect is empty.</summary>
        public static Rect GetLastRect()
        {
            return new Rect();
        }
    }
}
