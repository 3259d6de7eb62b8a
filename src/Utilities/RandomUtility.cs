/*
 * Builds random strings from the 62 ASCII letters and digits, drawing each character independently
 * and uniformly with the cryptographic generator; length 0 gives an empty string.
 */
using System;
using System.Security.Cryptography;
using System.Text;

namespace Utilities
{
    public static class RandomUtility
    {
        private const string Chars = "abcdefghijklmnopqrstuvwxyzABCDEFGHIJKLMNOPQRSTUVWXYZ0123456789";

        /// <summary>
        /// A random string of letters and digits, 32 characters by default.
        /// </summary>
        public static string RandomString(int length = 32)
        {
            var builder = new StringBuilder(length);
            for (var i = 0; i < length; i++)
            {
                // GetInt32(62) returns 0 to 61, always a valid index.
                builder.Append(Chars[RandomNumberGenerator.GetInt32(Chars.Length)]);
            }
            return builder.ToString();
        }
    }
}
