public static partial class Consts
{
    public static partial class Resources
    {
        public static partial class PlainMap
        {
            /// <summary>
            /// Takes two arguments and names one SegmentIcon asset per segment folder.
            /// </summary>
            public const string SegmentIconFormat = "PlainMap/{0}/Segment_{1}/SegmentIcon";
        }
    }
}
