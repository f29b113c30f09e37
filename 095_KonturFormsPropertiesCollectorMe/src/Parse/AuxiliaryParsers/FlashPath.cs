/*
 * Joins two path pieces with exactly one slash between them: Combine("a/", "/b") gives "a/b", and
 * a null or empty select gives just "a".
 */
namespace Kontur.Forms.PropertiesCollector.Mechanics.Parse.AuxiliaryParsers
{
    internal class FlashPath
    {
        public static string Combine(string match, string select)
        {
            match = match.TrimEnd('/');
            select = select?.TrimStart('/');
            return match + (string.IsNullOrEmpty(select) ? string.Empty : '/' + select);
        }
    }
}
