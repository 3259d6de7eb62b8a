using System.Security.Cryptography;
using System.Text;

namespace Utilities
{
    public static class StringExtensions
    {
        /// <summary>
        /// MD5 of the UTF-8 bytes as 32 lowercase hex digits; it signs the server requests and
        /// replies.
        /// </summary>
        public static string GetMD5Hash(this string value)
        {
            using (var md5 = MD5.Create())
            {
                var hash = md5.ComputeHash(Encoding.UTF8.GetBytes(value));
                var builder = new StringBuilder(hash.Length * 2);
                foreach (var b in hash)
                {
                    builder.Append(b.ToString("x2"));
                }
                return builder.ToString();
            }
        }
    }
}
