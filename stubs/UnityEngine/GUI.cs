// Stands in for Unity's immediate-mode GUI (GUI, GUISkin, GUIStyle, GUIStyleState, GUIContent): the calls keep
// their state and draw nothing.
namespace UnityEngine
{
    public static class GUI
    {
        public static Color color { get; set; } = new Color(1f, 1f, 1f, 1f);
        public static GUISkin skin { get; set; } = new GUISkin();

        public static void Label(Rect position, string text) { }
        public static void Box(Rect position, GUIContent content) { }
        public static void DrawTexture(Rect position, Texture image) { }

        internal static void Reset()
        {
            color = new Color(1f, 1f, 1f, 1f);
            skin = new GUISkin();
        }
    }

    public class GUISkin : Object
    {
        /// <summary>
        /// Unlike Unity's GUISkin, whose box and label styles can be assigned, this stub's styles
        /// are fixed per skin; only their fields can change.
        /// </summary>
        public GUIStyle box { get; } = new GUIStyle();
        public GUIStyle label { get; } = new GUIStyle();
    }

    public class GUIStyle
    {
        public int fontSize { get; set; }
        public GUIStyleState normal { get; } = new GUIStyleState();
    }

    public class GUIStyleState
    {
        public Color textColor { get; set; }
        public Texture2D background { get; set; }
    }

    public class GUIContent
    {
        public static readonly GUIContent none = new GUIContent();
    }
}
