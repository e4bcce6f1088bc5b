// Stand-in for the TextMesh Pro text component (not the package): holds what it shows.
using UnityEngine;

namespace TMPro
{
    public enum TextAlignmentOptions { Center }

    public class TextMeshPro : Component
    {
        public string text;
        public float fontSize;
        public TextAlignmentOptions alignment;
        public Color color = Color.white;
    }
}
