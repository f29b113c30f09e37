using System.Linq;

namespace Kontur.Forms.LegacyPropertiesCollectors.Highlander.BL.Tools.DataLoad
{
    public static class XmlRequisiteReaderExtensions
    {
        /// <summary>
        /// Reads a full name held in the attributes Фамилия, Имя and Отчество of the element at
        /// path (e.g. "Подписант/ФИО") and joins the present parts with separator; null when none
        /// is present.
        /// </summary>
        public static string ReadFio(this XmlRequisiteReaderLegacy reader, string path, string separator)
        {
            var parts = new[] {"Фамилия", "Имя", "Отчество"}
                .Select(part => reader.Read(path + "@" + part))
                .Where(value => !string.IsNullOrEmpty(value))
                .ToList();
            return parts.Count == 0 ? null : string.Join(separator, parts);
        }
    }
}
