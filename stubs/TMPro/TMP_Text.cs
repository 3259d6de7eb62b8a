// Stand-in for TextMesh Pro (namespace TMPro): a text component that keeps its text and draws
// nothing.
using UnityEngine;

namespace TMPro
{
    public class TMP_Text : MonoBehaviour
    {
        public string text { get; set; }
    }
}
