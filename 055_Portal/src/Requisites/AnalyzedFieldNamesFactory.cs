/*
 * Prefixes a field name with "analyzed/", so "base/inn" becomes "analyzed/base/inn".
 */
namespace Portal.Requisites
{
    internal static class AnalyzedFieldNamesFactory
    {
        private const string AnalyzedPrefix = "analyzed/";

        public static string Create(string originalName)
        {
            return AnalyzedPrefix + originalName;
        }
    }
}
