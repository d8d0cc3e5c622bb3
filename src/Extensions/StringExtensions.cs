/*
 * Replaces each match of oldValue under the given StringComparison, copying the text between
 * matches and newValue into a StringBuilder.
 */
using System;
using System.Text;

namespace Cydebex.Interop.Extensions
{
    public static class StringExtensions
    {
        /// <summary>
        /// Replaces every occurrence of oldValue, compared as comparisonType says.
        /// </summary>
        public static string Replace(this string text, string oldValue, string newValue, StringComparison comparisonType)
        {
            var result = new StringBuilder();
            var start = 0;
            int index;
            while ((index = text.IndexOf(oldValue, start, comparisonType)) >= 0)
            {
                result.Append(text, start, index - start).Append(newValue);
                // The search resumes after the match, so inserted text is never searched again.
                // For example, "aAa" with "a" to "b" ignoring case gives "bbb".
                start = index + oldValue.Length;
            }
            return result.Append(text, start, text.Length - start).ToString();
        }
    }
}
