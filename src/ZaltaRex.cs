using UnityEngine.EventSystems;

namespace ZaltaRex
{
    public static class SetString
    {
        public enum EColor
        {
            Red,
        }

        // Rich-text colour tag, e.g. "<color=red>12</color>".
        public static string Color(string text, EColor color)
        {
            return "<color=" + color.ToString().ToLower() + ">" + text + "</color>";
        }
    }

    public static class TouchUGUI
    {
        // True while the pointer is over a UI element.
        public static bool IsTouch()
        {
            return EventSystem.current.IsPointerOverGameObject();
        }
    }
}
