// Stand-in for the Unity engine (UnityEngine): immediate-mode GUI. Nothing is painted: during Repaint
// each draw is recorded in screen coordinates for the host to read, and buttons answer the
// frame's MouseUp event.
namespace UnityEngine
{
    public static class GUI
    {
        public static Color color = Color.white;
        public static Matrix4x4 matrix = Matrix4x4.identity;

        public static void DrawTexture(Rect position, Texture image) { Host.DrawTexture(image, position); }
        public static void DrawTexture(Rect position, Texture image, ScaleMode scaleMode) { Host.DrawTexture(image, position); }
        public static void DrawTextureWithTexCoords(Rect position, Texture image, Rect texCoords) { Host.DrawTexture(image, position); }

        public static void Label(Rect position, string text, GUIStyle style) { Host.Draw("label", text, position); }
        public static void Box(Rect position, string text, GUIStyle style) { Host.Draw("box", style.normal.background?.name, position); }

        /// <summary>
        /// True on the MouseUp event when the press and the release both fell inside the rect; the
        /// event is then used, so that no other button answers the same release.
        /// </summary>
        public static bool Button(Rect position, string text, GUIStyle style)
        {
            Event e = Event.current;
            if (e.type == EventType.Repaint)
                Host.Draw("button", style.normal.background?.name, position);
            if (e.type != EventType.MouseUp
                || !position.Contains(matrix.Unmap(Input.pressPoint))
                || !position.Contains(matrix.Unmap(Input.point)))
                return false;
            e.type = EventType.Used;
            return true;
        }
    }

    public static class GUIUtility
    {
        /// <summary>Scales what follows about the pivot, on top of the current GUI.matrix.</summary>
        public static void ScaleAroundPivot(Vector2 scale, Vector2 pivotPoint)
        {
            GUI.matrix = GUI.matrix.ScaledAbout(scale, pivotPoint);
        }
    }

    public static class Graphics
    {
        public static void DrawTexture(Rect screenRect, Texture texture, Material mat) { Host.DrawTexture(texture, screenRect); }
    }

    public class GUIStyle
    {
        public static readonly GUIStyle none = new GUIStyle();

        public Font font;
        public TextAnchor alignment;
        public RectOffset padding = new RectOffset(0, 0, 0, 0);
        public GUIStyleState normal = new GUIStyleState();
        public GUIStyleState active = new GUIStyleState();

        public GUIStyle() { }

        public GUIStyle(GUIStyle other)
        {
            font = other.font;
            alignment = other.alignment;
            padding = other.padding;
            normal = new GUIStyleState { textColor = other.normal.textColor, background = other.normal.background };
            active = new GUIStyleState { textColor = other.active.textColor, background = other.active.background };
        }
    }

    public class GUIStyleState
    {
        public Color textColor;
        public Texture2D background;
    }

    public class Event
    {
        public EventType type;

        public static Event current { get; internal set; } = new Event { type = EventType.Layout };
    }

    public enum EventType { MouseDown, MouseUp, Repaint, Layout, Used }

    public enum TextAnchor { UpperCenter, MiddleLeft, MiddleCenter, MiddleRight }

    public enum ScaleMode { StretchToFill, ScaleToFit }
}
