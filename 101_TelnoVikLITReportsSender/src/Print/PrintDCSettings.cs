/*
 * Print settings stored as XML: two timing intervals plus one group per DC type, listing which
 * document user types to print and whether to group by organization. The provider loads them from
 * the configured print settings file and falls back to GetDefault. It looks up a type's group and
 * replaces or appends a group in memory.
 */
using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;

using TelnoVik.LIT.KELite.Tools;
using TelnoVik.LIT.KELite.Tools.ApplicationLocations;
using TelnoVik.LIT.KELite.Tools.PDF;

using TelnoVik.LIT.KELite.Core.Data.DocumentCirculations;
using TelnoVik.LIT.ReportsSender.Gui.GUIRepresentations;
using TelnoVik.LIT.ReportsSender.Presentation;
using TelnoVik.LIT.ReportsSender.Presentation.DCDocumentsOrders;
using TelnoVik.LIT.ReportsSender.Print.Printers;


namespace TelnoVik.LIT.ReportsSender.Print
{
    [XmlRoot("PrintDCSettings")]
    public class PrintDCSettings
    {
        #region Методы

        /// <summary>
        /// These defaults, an empty group list and 1000 for both intervals, are also what
        /// GetDefault returns.
        /// </summary>
        public PrintDCSettings()
        {
            PrintDCGroups = new List<PrintDCGroup>();
            InterPrintingInterval = 1000;
            BeforeDisposingInterval = 1000;
        }

        #endregion Методы

        #region Свойства

        [XmlElement("InterPrintingInterval")]
        public int InterPrintingInterval { get; set; }

        [XmlElement("BeforeDisposingInterval")]
        public int BeforeDisposingInterval { get; set; }
    
        /// <summary>
        /// With XmlElement on the list, each group is written as a repeated PrintDCGroup element
        /// directly under the root, with no wrapper element.
        /// </summary>
        [XmlElement("PrintDCGroup")]
        public List<PrintDCGroup> PrintDCGroups { get; set; }

        #endregion Свойства
    }

    public class PrintDCGroup
    {
        #region Методы

        /// <summary>
        /// The parameterless constructor lets XmlSerializer create groups; the Fns default is
        /// replaced by the DCType attribute when one is read.
        /// </summary>
        public PrintDCGroup() : this(DCType.Fns)
        {
        }

        public PrintDCGroup(DCType dcType)
        {
            DCType = dcType;
            // New groups group by organization unless the stored value says otherwise.
            GroupByOrganizations = true;
            PrintContents = new List<PrintContent>();
        }

        #endregion Методы

        #region Свойства

        [XmlAttribute("DCType")]
        public DCType DCType { get; set; }

        [XmlElement("GroupByOrganizations")]
        public bool GroupByOrganizations { get; set; }

        [XmlElement("PrintContent")]
        public List<PrintContent> PrintContents { get; set; }

        #endregion Свойства
    }

    public class PrintContent
    {
        #region Методы

        /// <summary>
        /// A content entry starts with an empty user type and is not printed until set.
        /// </summary>
        public PrintContent()
        {
            UserType = string.Empty;
            Print = false;
        }

        #endregion Методы

        #region Свойства

        [XmlAttribute("UserType")]
        public string UserType { get; set; }

        [XmlAttribute("Print")]
        public bool Print { get; set; }

        #endregion Свойства
    }

    public class PrintDCSettingsProvider : SettingsProvider<PrintDCSettings>, IPrintDCSettingsProvider
    {
        #region Методы

        public PrintDCSettingsProvider()
            : base(ApplicationLocation.ConfigurationLocation.PrintSettingFile.GetPath(), true)
        {
        }

        public PrintDCGroup GetDCTypeSettings(DCType dcType)
        {
            // Returns the first group with this type. If none exists, a new default group is
            // returned but not stored, so edits to it are kept only if passed to
            // SetDCTypeSettings.
            return Settings.PrintDCGroups.FirstOrDefault(group => group.DCType == dcType) ?? new PrintDCGroup(dcType);
        }

        public void SetDCTypeSettings(PrintDCGroup dcGroup)
        {
            // Replaces the first group with the same type in place, keeping its position, or
            // appends one if none matches. Nothing is written to the file here.
            for (int i = 0; i < Settings.PrintDCGroups.Count; i++)
            {
                if (Settings.PrintDCGroups[i].DCType == dcGroup.DCType)
                {
                    Settings.PrintDCGroups[i] = dcGroup;
                    return;
                }
            }
            Settings.PrintDCGroups.Add(dcGroup);
        }

        protected override PrintDCSettings GetDefault()
        {
            return new PrintDCSettings();
        }

        #endregion Методы
    }
}
