// Stand-in for the Unity engine (not the engine): camera and screen, renderers, sprites, text
// meshes, the Animator and audio. Nothing is drawn or heard; the example prints the screen as text.
using System;
using System.Linq;

namespace UnityEngine
{
    public class Camera : Behaviour
    {
        public Rect rect = new Rect(0, 0, 1, 1);

        /// <summary>The enabled camera tagged "MainCamera".</summary>
        public static Camera main => EnginePlayer.objects.Where(o => o.tag == "MainCamera" && o.activeInHierarchy)
            .Select(o => o.GetComponent<Camera>()).FirstOrDefault(c => c != null && c.enabled);

        // Orthographic, 100 pixels a world unit, the screen's centre at the camera's x, y.
        public Vector3 ScreenToWorldPoint(Vector3 p) => new Vector3(transform.position.x + (p.x - Screen.width / 2f) / 100,
            transform.position.y + (p.y - Screen.height / 2f) / 100, transform.position.z + p.z);

        public Vector3 WorldToScreenPoint(Vector3 p) => new Vector3((p.x - transform.position.x) * 100 + Screen.width / 2f,
            (p.y - transform.position.y) * 100 + Screen.height / 2f, p.z - transform.position.z);
    }

    public static class Screen
    {
        public static int width { get; private set; } = 720;
        public static int height { get; private set; } = 1280;
        public static void SetResolution(int width, int height, bool fullscreen) { Screen.width = width; Screen.height = height; }
    }

    public class Renderer : Component
    {
        public Material sharedMaterial;
    }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite;
        public Vector2 size;
        public int sortingOrder;
    }

    /// <summary>A placeholder sprite: its name is all it has.</summary>
    public class Sprite : Object
    {
        public Sprite(string name) { this.name = name; }
    }

    public class Material : Object
    {
    }

    public class Font : Object
    {
        public Material material = new Material();
    }

    public enum TextAnchor { MiddleLeft, MiddleCenter, MiddleRight }

    public class TextMesh : Component
    {
        public string text;
        public Font font;
        public TextAnchor anchor;
        public int fontSize;
        public Color color = Color.white;
    }

    /// <summary>
    /// Keeps the state played. What a clip does to objects is asset data: the prefab
    /// gives its Animator callbacks, told each state played and each bool set.
    /// </summary>
    public class Animator : Behaviour
    {
        public Action<Animator, string> onPlay;
        public Action<Animator, string, bool> onBool;
        string state = "";

        public void Play(string stateName)
        {
            state = stateName;
            onPlay?.Invoke(this, stateName);
        }

        public void SetBool(string name, bool value) => onBool?.Invoke(this, name, value);

        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex) => new AnimatorStateInfo { state = state };
    }

    public struct AnimatorStateInfo
    {
        internal string state;
        public bool IsName(string name) => state == name;
    }

    /// <summary>A sound device: there is no sound here.</summary>
    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public bool loop;
        public void Play() { }
        public void PlayOneShot(AudioClip clip) { }
    }

    public class AudioClip : Object
    {
        public AudioClip(string name) { this.name = name; }
    }
}
