/*
 * Turns a type's full name into plain text by dropping backslash escapes: each backslash is
 * removed and the character after it is kept as-is.
 */
using System;
using System.Text;

namespace Kontur.Forms.Flash.Utils.Extensions
{
    public static class TypeExtensions
    {
        public static string GetUnescapedFullName(this Type type)
            => GetUnescapedFullName(type.FullName);
        
        public static string GetUnescapedFullName(string typeFullName)
        {
            var sb = new StringBuilder();
            for (var i = 0; i < typeFullName.Length; i++)
            {
                // For example "Ns.A\+B" becomes "Ns.A+B"; the skip with i++ stops an escaped
                // backslash from escaping the next character, and a backslash at the very end is
                // kept because nothing follows it.
                if (typeFullName[i] == '\\' && i + 1 < typeFullName.Length)
                {
                    sb.Append(typeFullName[i + 1]);
                    i++;
                }
                else
                {
                    sb.Append(typeFullName[i]);
                }
            }
            return sb.ToString();
        }
    }
}
