/*
 * Caches every embedded xlsx resource of an assembly as bytes keyed by its manifest name, and
 * returns the template matching a base name and language.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

using TelnoVik.Talk.Translation;

namespace TelnoVik.Talk.Reports;

public sealed class ExcelTemplateGenerator
{
    public ExcelTemplateGenerator(Assembly callingAssembly)
    {
        var templates = new Dictionary<string, byte[]>();
        // Matches any resource name containing xlsx anywhere, not only as an extension.
        var resourceNames = callingAssembly.GetManifestResourceNames().Where(x => x.Contains(ExcelFileFormat));
        foreach (var resourceName in resourceNames)
        {
            var fileStream = callingAssembly.GetManifestResourceStream(resourceName);
            using var memoryStream = new MemoryStream();
            fileStream.CopyTo(memoryStream);
            templates.Add(resourceName, memoryStream.ToArray());
        }

        _templates = templates;
    }

    public byte[] GetTemplate(string templateName, TranslationLang lang)
    {
        // Example: "Calls" with En looks up exactly "Calls_en.xlsx", other languages "Calls.xlsx";
        // an absent key throws KeyNotFoundException.
        if (lang == TranslationLang.En)
            templateName += "_en";

        templateName = $"{templateName}.{ExcelFileFormat}";
        return _templates[templateName];
    }

    private const string ExcelFileFormat = "xlsx";
    private readonly Dictionary<string, byte[]> _templates;
}
