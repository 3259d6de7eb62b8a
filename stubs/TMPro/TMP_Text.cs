// Stand-in for TextMesh Pro (namespace TMPro): a text component that keeps its text and colour
// and draws nothing.
using UnityEngine;

namespace TMPro
{
    public class TMP_Text : MonoBehaviour
    {
        public string text { get; set; }
        public Color color { get; set; } = Color.white;
    }
}
