/*
 * Extension form of Encoding.GetBytes, turning a string into bytes with the encoding passed in.
 */
using System.Text;

namespace Extension
{
    public static class StringBytesExtensions
    {
        public static byte[] GetBytes(this string value, Encoding encoding)
        {
            return encoding.GetBytes(value);
        }
    }
}
