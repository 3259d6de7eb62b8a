/*
 * Follows the same pattern as AppleTangle with its own Base64 block, table and key: Data() returns
 * null unless IsPopulated is set, and otherwise returns the helper's result for these three
 * values.
 */
namespace UnityEngine.Purchasing.Security {
    public class GooglePlayTangle
    {
        public static byte[] Data() {
        	if (!IsPopulated) {
        		return null;
        	}
        	return Obfuscator.DeObfuscate(data, order, key);
        }
        /// <summary>
        /// Decoded from Base64 once, when the class is first initialized.
        /// </summary>
        private static byte[] data = System.Convert.FromBase64String("DMyIatyfUFJN+LH3ysLnUJOLvDvJMq2Pc65jZz2LvKeYBfIoXEVv8ORRnenkixBzuM87ENoDadOxsGABNCWHlElePwSu1RhUUekroggybuQ5p6i7Vf+Wmpy2MTAleko/VJGl6OKR9rZ2rtax1LidJj8OS0wK8nJj9EbF5vTJws3uQoxCM8nFxcXBxMd47R2QS2290HrbwZRHZJ0RMFoC72pLqYqR//tWg9Y8xaTWZ93k+5lqRsXLxPRGxc7GRsXFxGVUX7ME+OPWcdPi1EeH31GJqinluoiojXTemUyM6BbCCeSv8L1FzZFEGYk1UJ3FoKkrEtdrdlx6e7mMyEYx0pCg/VUBKBemKffazsSDrUsjVTtc7nrwsGoE0KEsLMXHw8bHxcTF");
        /// <summary>
        /// Kept as a set with data and key, since all three go into the same call in Data().
        /// </summary>
        private static int[] order = new int[] { 4,9,11,3,10,5,10,13,12,9,13,11,13,13,14 };
        private static int key = 196;

        public static readonly bool IsPopulated = true;
    }
}
