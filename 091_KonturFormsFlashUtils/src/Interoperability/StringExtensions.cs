using System.Text.RegularExpressions;

namespace Kontur.Forms.Interoperability
{
    public static class StringExtensions
    {
        /// <summary>
        /// The text for comparing names: trimmed, inner whitespace runs made one space, upper
        /// case, "Ё" read as "Е"; null stays null.
        /// </summary>
        public static string NormalizeString(string value)
        {
            if (value == null)
                return null;
            return Regex.Replace(value.Trim(), @"\s+", " ").ToUpperInvariant().Replace('Ё', 'Е');
        }
    }
}
