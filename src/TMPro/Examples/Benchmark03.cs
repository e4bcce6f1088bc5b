/*
 * Start creates NumberOfNPC objects at the world origin, each showing a yellow "@" at font size
 * 96. SpawnType 0 builds them with TextMeshPro, and any other value uses the legacy TextMesh with
 * TheFont.
 */
using UnityEngine;
using UnityEngine.UI;


namespace TMPro.Examples
{
    public class Benchmark03 : MonoBehaviour
    {
        public int SpawnType = 0;
        public int NumberOfNPC = 12;
        public Font TheFont;

        void Awake()
        {
            
        }

        // Use this for initialization
        void Start()
        {
            // Zero or a negative count spawns nothing, and the created objects are neither
            // parented nor stored.
            for (int i = 0; i < NumberOfNPC; i++)
            {

                if (SpawnType == 0)
                {
                    GameObject go = new GameObject();
                    go.transform.position = new Vector3(0, 0, 0);
                    TextMeshPro text = go.AddComponent<TextMeshPro>();
                    text.alignment = TextAlignmentOptions.Center;
                    text.fontSize = 96;
                    text.text = "@";
                    text.color = new Color32(255, 255, 0, 255);
                }
                else
                {
                    GameObject go = new GameObject();
                    go.transform.position = new Vector3(0, 0, 0);
                    TextMesh text = go.AddComponent<TextMesh>();

                    // TheFont must be assigned when SpawnType is not 0, otherwise this line
                    // throws; the renderer takes the font's material so the mesh draws from that
                    // font's texture.
                    text.GetComponent<Renderer>().sharedMaterial = TheFont.material;
                    text.font = TheFont;

                    text.anchor = TextAnchor.MiddleCenter;
                    text.fontSize = 96;
                    text.color = new Color32(255, 255, 0, 255);
                    text.text = "@";
                }
            }
        }
    }
}
