/*
 * Loads the embedded resources whose names contain "xlsx" into memory once, at construction. It
 * then serves their bytes by name with a plain dictionary lookup, so no resource is read again
 * after that.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

namespace TelnoVik.Talk.Rooms.Statistics.Reports
{
    public class TemplateGenerator : ITemplateGenerator
    {
        private const string ExcelFileFormat = "xlsx";
        private readonly Dictionary<string, byte[]> _templates;

        public TemplateGenerator()
        {
            var templates = new Dictionary<string, byte[]>();
            // Contains matches "xlsx" anywhere in the resource name, not only as an extension.
            foreach (var resource in Assembly.GetExecutingAssembly().GetManifestResourceNames().Where(x => x.Contains(ExcelFileFormat)))
            {
                // The name comes from this assembly's own resource list, so the stream is expected
                // to exist.
                var stream = Assembly.GetExecutingAssembly().GetManifestResourceStream(resource)!;
                using var ms = new MemoryStream();
                stream.CopyTo(ms);
                templates.Add(resource, ms.ToArray());
            }

            _templates = templates;
        }

        public byte[] GetTemplate(string templateName)
        {
            // The key is the full manifest resource name, and an unknown name throws
            // KeyNotFoundException.
            return _templates[templateName];
        }
    }
}
