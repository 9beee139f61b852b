/*
 * Text helpers for HTML-like content: decoding entities through EntitiesToText, turning
 * Symbol-font Greek letters into Unicode, removing tags and truncating. The tag steps run only
 * when the text contains both "<" and ">".
 */
using System;
using System.Text.RegularExpressions;

namespace torteNia.Utils
{
    public static class StringUtils
    {
        public static string ReplaceHtmlEntities(string html)
        {
            return EntitiesToText.ReplaceEntities(html);
        }

        public static string ReplaceSymbols(string text)
        {
            if (!text.Contains("<") || !text.Contains(">"))
            {
                return text;
            }

            // For example, "<FONT FACE=\"Symbol\">m</FONT>g" becomes "μ</FONT>g" and then "μg"
            // after stripping. Only the exact upper-case tag text is matched.
            return StripHtmlTags(text.Replace("<FONT FACE=\"Symbol\">m", "μ").Replace("<FONT FACE=\"Symbol\">b", "β").Replace("<FONT FACE=\"Symbol\">a", "α"));
        }

        public static string StripHtmlTags(string text)
        {
            if (string.IsNullOrEmpty(text))
            {
                return string.Empty;
            }

            if (!text.Contains("<") || !text.Contains(">"))
            {
                return text;
            }

            // Style blocks go first so their CSS text is removed along with the tags. The match is
            // case-sensitive, so "<STYLE" blocks are not removed this way.
            Regex styleReg = new Regex("<style.*?</style>", RegexOptions.Singleline);
            string withoutStyles = styleReg.Replace(text, "");

            // The match is non-greedy, so each tag is removed separately and the text between tags
            // stays.
            Regex reg = new Regex("</?.*?>");
            return reg.Replace(withoutStyles, "");
        }

        /// <summary>
        /// Cuts the string to its first maxLength characters; null or empty input returns "".
        /// </summary>
        public static string GetString(string str, int maxLength)
        {
            if (String.IsNullOrEmpty(str))
            {
                return string.Empty;
            }
            if (str.Length > maxLength)
            {
                return str.Substring(0, maxLength);
            }
            return str;
        }
    }
}
