// Stand-in for Unity UI's Slider: it keeps its value and draws nothing; a drag comes only from the
// host's calls.
namespace UnityEngine.UI
{
    public class Slider : Selectable
    {
        public float value { get; set; }
    }
}
