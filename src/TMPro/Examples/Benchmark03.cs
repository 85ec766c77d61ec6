/*
 * Spawns NumberOfNPC text objects in Start, all stacked at the world origin, each showing a yellow
 * "@" at size 96. A SpawnType of 0 builds TextMeshPro objects; any other value builds legacy
 * TextMesh objects, which need TheFont assigned. Comparing the two spawn types shows the cost of
 * each text component with the same content.
 */
using UnityEngine;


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
            // With the default of 12, this creates 12 objects that all overlap at (0, 0, 0).
            for (int i = 0; i < NumberOfNPC; i++)
            {
                // Spawn New Text GameObject.
                if (SpawnType == 0)
                {
                    GameObject go = new GameObject();
                    go.transform.position = new Vector3(0, 0, 0);

                    TextMeshPro textMeshPro = go.AddComponent<TextMeshPro>();
                    textMeshPro.alignment = TextAlignmentOptions.Center;
                    textMeshPro.fontSize = 96;
                    textMeshPro.text = "@";
                    textMeshPro.color = new Color32(255, 255, 0, 255);
                }
                else
                {
                    // Spawn New Text GameObject.

                    GameObject go = new GameObject();
                    go.transform.position = new Vector3(0, 0, 0);

                    TextMesh textMesh = go.AddComponent<TextMesh>();
                    // Adding a TextMesh also adds a MeshRenderer. Pointing it at the font's
                    // material lets the glyphs draw from that font's texture, and a null TheFont
                    // throws here.
                    textMesh.GetComponent<Renderer>().sharedMaterial = TheFont.material;
                    textMesh.font = TheFont;
                    textMesh.anchor = TextAnchor.MiddleCenter;
                    textMesh.fontSize = 96;
                    textMesh.color = new Color32(255, 255, 0, 255);
                    textMesh.text = "@";
                }
            }
        }
    }
}
