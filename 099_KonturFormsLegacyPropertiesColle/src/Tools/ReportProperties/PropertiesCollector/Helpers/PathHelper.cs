/*
 * Splits and joins slash-separated element paths in which a last segment starting with '@' names
 * an attribute. For 'a/b/@c', IsAttribute is true, GetPathToElement gives 'a/b' and
 * GetAttributeName gives 'c'. A path with no slash yields an empty element path.
 */
using System;
using System.Linq;

namespace Kontur.Forms.LegacyPropertiesCollectors.Highlander.BL.Tools.ReportProperties.PropertiesCollector.Helpers
{
    public static class PathHelper
    {
        public static bool IsAttribute(string path)
        {
            return SplitPath(path).Last().StartsWith("@");
        }

        public static string[] SplitPath(string path)
        {
            return path.Split(new[] { '/' }).ToArray();
        }

        public static string JoinPath(System.Collections.Generic.IEnumerable<string> tokens)
        {
            return string.Join("/", tokens.ToArray());
        }

        public static string GetPathToElement(string path)
        {
            var tokens = SplitPath(path);
            return JoinPath(tokens.Take(tokens.Length - 1));
        }

        /// <summary>
        /// Without any '@' the index is -1, so the whole path comes back.
        /// </summary>
        public static string GetAttributeName(string path)
        {
            int atIndex = path.LastIndexOf('@');
            return path.Substring(atIndex + 1);
        }
    }
}
