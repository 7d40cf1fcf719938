// Stand-in for UnityEngine IMGUI: draws nothing; buttons are never pressed, fields and sliders keep their value.
namespace UnityEngine
{
    public static class GUI
    {
        public static void Label(Rect position, string text) { }
        public static void Label(Rect position, string text, GUIStyle style) { }
        public static void Box(Rect position, string text) { }
        /// <summary>
        /// Unity returns true on the frame the button is clicked; this stub never does.
        /// </summary>
        public static bool Button(Rect position, string text) => false;
        public static bool RepeatButton(Rect position, string text) => false;
        public static string TextField(Rect position, string text) => text;
        public static float HorizontalSlider(Rect position, float value, float leftValue, float rightValue) => value;
    }

    public static class GUILayout
    {
        public static bool Button(string text, params GUILayoutOption[] options) => false;
    }

    public class GUILayoutOption { }

    public class GUIStyle
    {
        public int fontSize;
    }
}
