/*
 * Docflow groups with explicit XML names.
 */
using System.Xml.Serialization;

// ReSharper disable once CheckNamespace
namespace KE.API.TransportObjects
{
    public enum ExternDocflowGroupEnum
    {
        /// <summary>
        /// Numbering starts at 1, so the default value 0 matches no member.
        /// </summary>
        [XmlEnum("letters")]
        Letters = 1,

        [XmlEnum("reports")]
        Reports = 2,

        [XmlEnum("ion")]
        Ion = 3,

        [XmlEnum("stat-reports")]
        StatReports = 4
    }
}
