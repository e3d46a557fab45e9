// Stand-in for the maker's framework (IwbZero), written from its callers: string tests and splitting, also as extension methods.
using System.Collections.Generic;
using System.Text.RegularExpressions;

namespace IwbZero.ToolCommon.StringModel
{
    public static class StringHelper
    {
        public static bool IsEmpty(this string str) => string.IsNullOrEmpty(str);

        public static bool IsNotEmpty(this string str) => !string.IsNullOrEmpty(str);

        /// <summary>
        /// Splits on the separator outside square brackets, dropping empty pieces; one pair of brackets
        /// around the whole string is taken off first. So "[a:b:c],[d:e:f]" split on "," gives
        /// "[a:b:c]" and "[d:e:f]", and "[a:b:c]" split on ":" gives "a", "b" and "c".
        /// Null or empty gives an empty array.
        /// </summary>
        public static string[] StrToArray(this string str, string separator)
        {
            if (string.IsNullOrEmpty(str)) return new string[0];
            if (str.Length >= 2 && str[0] == '[' && ClosingBracket(str, 0) == str.Length - 1) str = str.Substring(1, str.Length - 2);
            if (string.IsNullOrEmpty(separator)) return str.Length == 0 ? new string[0] : new[] { str };
            var parts = new List<string>();
            int depth = 0, start = 0;
            for (var i = 0; i < str.Length; i++)
            {
                if (str[i] == '[') depth++;
                else if (str[i] == ']' && depth > 0) depth--;
                else if (depth == 0 && string.CompareOrdinal(str, i, separator, 0, separator.Length) == 0)
                {
                    Add(parts, str.Substring(start, i - start));
                    i += separator.Length - 1;
                    start = i + 1;
                }
            }
            Add(parts, str.Substring(start));
            return parts.ToArray();
        }

        /// <summary>The text between the first match of the start pattern and the next match of the end pattern (both regular expressions), or "".</summary>
        public static string SubstringSingle(this string str, string startPattern, string endPattern)
        {
            if (string.IsNullOrEmpty(str)) return "";
            var match = Regex.Match(str, $"{startPattern}(.*?){endPattern}", RegexOptions.Singleline);
            return match.Success ? match.Groups[1].Value : "";
        }

        private static int ClosingBracket(string str, int open)
        {
            var depth = 0;
            for (var i = open; i < str.Length; i++)
            {
                if (str[i] == '[') depth++;
                else if (str[i] == ']' && --depth == 0) return i;
            }
            return -1;
        }

        private static void Add(List<string> parts, string part)
        {
            if (part.Length > 0) parts.Add(part);
        }
    }
}
