// Stand-in for the Unity engine's UI (not the engine): Text, Image and Button hold what they show.
namespace UnityEngine.UI
{
    public class RectTransform
    {
        public Vector2 anchoredPosition;
    }

    public class Text : Behaviour
    {
        public string text = "";
        public Color color = Color.white;
        public int fontSize = 14;
        public TextAnchor alignment;
        public RectTransform rectTransform { get; } = new RectTransform();
    }

    public class Image : Behaviour
    {
        public Sprite sprite;
        public Color color = Color.white;
        float fill = 1;
        /// <summary>Clamped to 0..1.</summary>
        public float fillAmount { get { return fill; } set { fill = Mathf.Clamp01(value); } }
    }

    public class Button : Behaviour
    {
        public bool interactable = true;
        public Image image => GetComponent<Image>();
    }
}
