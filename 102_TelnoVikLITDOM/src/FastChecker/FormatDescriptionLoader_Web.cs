/*
 * Loads every file in a folder as an XML format description when constructed. It keeps only
 * descriptions whose LegacyCode is listed in the AllowedFormsList setting, and later returns the
 * first kept description that matches a requested code and version.
 */
namespace TelnoVik.LIT.DOM.FastChecker
{
    using System.Collections;
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;
    using System.Xml;

    public class FormatDescriptionLoader_Web : IFormatDescriptionLoader
    {
        private readonly List<FormatDescription> formatDescriptions = new List<FormatDescription>();

        public FormatDescriptionLoader_Web(string folder, Settings settings)
        {
            foreach (FileInfo fileInfo in new DirectoryInfo(folder).GetFiles())
            {
                XmlDocument xmlDocument = new XmlDocument();
                xmlDocument.Load(fileInfo.OpenRead());
                FormatDescription formatDescription = new FormatDescription(xmlDocument.DocumentElement);
                // Hashtable.Contains checks keys, so the allowed legacy codes must be the table's
                // keys.
                if (((Hashtable)settings["AllowedFormsList"]).Contains(formatDescription.LegacyCode))
                    formatDescriptions.Add(formatDescription);
            }
        }

        public FormatDescription LoadFormat(string кнд, string версия)
        {
            // Returns null when nothing matches. The comparison is exact and case-sensitive, and
            // among duplicates the earliest-loaded file wins.
            return formatDescriptions.FirstOrDefault(f => f.Code == кнд && f.Version == версия);
        }
    }
}
