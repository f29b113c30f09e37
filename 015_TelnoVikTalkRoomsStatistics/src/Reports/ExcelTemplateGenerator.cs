/*
 * Loads every embedded resource whose name contains "xlsx" into memory once, in the static
 * constructor, and then serves the bytes by exact resource name. The dictionary is filled
 * completely before it is assigned and is not changed afterwards.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

namespace TelnoVik.Talk.Rooms.Statistics.Reports
{
    public static class ExcelTemplateGenerator
    {
        private const string ExcelFileFormat = "xlsx";

        private static readonly Dictionary<string, byte[]> Templates;

        static ExcelTemplateGenerator()
        {
            var dictionary = new Dictionary<string, byte[]>();
            // This is a substring match, so a name containing "xlsx" anywhere qualifies, not only
            // names ending in that extension.
            var resourceNames = Assembly.GetExecutingAssembly().GetManifestResourceNames().Where(x => x.Contains(ExcelFileFormat));
            foreach (var resourceName in resourceNames)
            {
                var stream = Assembly.GetExecutingAssembly().GetManifestResourceStream(resourceName)!;
                using var memoryStream = new MemoryStream();
                stream.CopyTo(memoryStream);
                dictionary.Add(resourceName, memoryStream.ToArray());
            }

            Templates = dictionary;
        }

        public static byte[] GetTemplate(string templateName)
        {
            // The key is the full manifest resource name, and an unknown name throws
            // KeyNotFoundException.
            return Templates[templateName];
        }
    }
}
