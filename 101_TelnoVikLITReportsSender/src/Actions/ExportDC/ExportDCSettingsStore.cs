/*
 * Persists export settings for each document-circulation type in one XML file, with each type
 * stored as an element named after its DCType value under the root element. Load returns default
 * settings when the file is missing, when it has no element for the type, or when reading or
 * parsing fails for any reason. Save loads the existing file, replaces only the element for the
 * given type so other types' settings survive, and starts a new document with an empty root when
 * the file does not exist.
 */
using System;
using System.Collections.Generic;
using System.Xml;

using TelnoVik.LIT.Core;
using TelnoVik.LIT.KELite.Core.Data.DocumentCirculations;

namespace TelnoVik.LIT.ReportsSender.Actions.ExportDC
{
    internal class ExportDCSettingsStore : IExportDCSettingsStore
    {
        public ExportDCSettingsStore([NotNull] File file)
        {
            if(file == null)
                throw new ArgumentNullException("file");
            this.file = file;
        }

        public IExportDCSettings Load(DCType type)
        {
            var defaultSettings = new ExportDCSettings();
            if(!file.Exists)
                return defaultSettings;
            // Any exception here, such as malformed XML, a missing child element or a bad boolean,
            // is swallowed and defaults are returned.
            try
            {
                var document = new XmlDocument();
                document.Load(file.FullPath);
                XmlElement settingElement = GetSettingElement(document, type);
                return settingElement == null ? defaultSettings : LoadSettings(settingElement);
            }
            catch(Exception)
            {
                return defaultSettings;
            }
        }

        public void Save(DCType type, IExportDCSettings exportDCSettings)
        {
            var document = new XmlDocument();

            if(file.Exists)
                document.Load(file.FullPath);
            else
                document.LoadXml("<ExportDCSettings></ExportDCSettings>");

            XmlNode settings = CreateSettingsElement(document, type);
            SaveSettingsElement(settings, exportDCSettings);
            document.Save(file.FullPath);
        }

        [CanBeNull]
        private static XmlElement GetSettingElement(XmlDocument xmlDocument, DCType type)
        {
            // GetElementsByTagName searches the whole document at any depth and the first match is
            // used. For example, DCType.Fss looks for an element named "Fss".
            XmlNodeList nodes = xmlDocument.GetElementsByTagName(type.ToString());
            if(nodes.Count == 0)
                return null;
            return (XmlElement)nodes[0];
        }

        private static XmlNode CreateSettingsElement(XmlDocument settings, DCType type)
        {
            string settingsType = type.ToString();
            XmlElement exportSettingsElement = GetSettingElement(settings, type);
            // The old element is removed and a fresh empty one is appended, so no stale children
            // remain; the type's element therefore moves to the end of the root.
            if(exportSettingsElement != null)
                settings.DocumentElement.RemoveChild(exportSettingsElement);
            XmlElement newExportSettingsElement = settings.CreateElement(settingsType);
            settings.DocumentElement.AppendChild(newExportSettingsElement);
            return newExportSettingsElement;
        }

        private static void SaveSettingsElement(XmlNode settings, IExportDCSettings exportDCSettings)
        {
            CreateElement(settings, "ExportDirectory", exportDCSettings.BaseDirectory.FullPath);
            // bool.ToString writes "True" or "False", which bool.Parse accepts when loading.
            CreateElement(settings, "GroupByOrganizations", exportDCSettings.GroupByOrganizations.ToString());
            CreateElement(settings, "ExportSignatures", exportDCSettings.ExportSignatures.ToString());

            // Each ExportContent entry becomes its own element carrying UserType and Export
            // attributes.
            foreach(var pair in exportDCSettings.ExportContent)
            {
                var el = settings.OwnerDocument.CreateElement("ExportContent");
                el.SetAttribute("UserType", pair.Key);
                el.SetAttribute("Export", pair.Value.ToString());
                settings.AppendChild(el);
            }
        }

        private static ExportDCSettings LoadSettings([NotNull] XmlElement xmlDocument)
        {
            var exportContent = new Dictionary<string, bool>();
            // If one of these elements is missing, the lookup throws. Load catches this and falls
            // back to defaults.
            var exportDirectory = new Directory(xmlDocument.GetElementsByTagName("ExportDirectory")[0].InnerText);
            bool exportSignatures = bool.Parse(xmlDocument.GetElementsByTagName("ExportSignatures")[0].InnerText);
            bool groupByOrganizations = bool.Parse(xmlDocument.GetElementsByTagName("GroupByOrganizations")[0].InnerText);
            foreach(XmlElement element in xmlDocument.GetElementsByTagName("ExportContent"))
                exportContent.Add(element.GetAttribute("UserType"), bool.Parse(element.GetAttribute("Export")));
            return new ExportDCSettings(exportDirectory, exportContent, groupByOrganizations, exportSignatures);
        }

        private static void CreateElement(XmlNode settings, string name, string innerText)
        {
            // The element is created through OwnerDocument because a node can only be appended
            // within the document that created it.
            XmlElement streamContentElement = settings.OwnerDocument.CreateElement(name);
            streamContentElement.InnerText = innerText;
            settings.AppendChild(streamContentElement);
        }

        [NotNull] private readonly File file;
    }
}
