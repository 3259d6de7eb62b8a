/*
 * Carries the index of the segment chosen on the plain map.
 */
namespace Contexts.PlainMap
{
    public class SegmentSelectedMessage
    {
        public int Index { get; set; }
    }
}
