/*
 * Base64-encodes the UTF-8 bytes of a text; a null text makes GetBytes throw.
 */
using System;
using System.Text;

namespace torteNia.Utils
{
    public static class StringCoding
    {
        public static string Base64Encode(string text)
        {
            return Convert.ToBase64String(Encoding.UTF8.GetBytes(text));
        }
    }
}
