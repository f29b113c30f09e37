/*
 * Base for collectors that first read extra data from the stream in ReadComplexProperties and then
 * run the F5 collection on the same stream. It also adds XElement-based versions of the FIO and
 * identity-document formatters.
 */
using System.Collections.Specialized;
using System.IO;
using System.Xml.Linq;
using Kontur.FormsClassification.Core;
using Kontur.FormsClassification.Tools;

namespace Kontur.Forms.LegacyPropertiesCollectors.Highlander.BL.Tools.ReportProperties.PropertiesCollector
{
    public abstract class F5SmallComplexPropertiesCollector : F5PropertiesCollector
    {
        protected F5SmallComplexPropertiesCollector(int gfv, IClassificationSnapshot classificationSnapshot) : base(gfv, classificationSnapshot)
        {
        }

        protected abstract void ReadComplexProperties(Stream file);

        public override NameValueCollection GetProperties(Stream file)
        {
            // The subclass's own read runs on the stream before the base pass starts.
            ReadComplexProperties(file);
            return base.GetProperties(file);
        }

        /// <summary>
        /// Missing attributes become empty strings, so the inherited GetFio never returns null
        /// here. Trim drops the trailing spaces, so an element with only Фамилия="F" gives "F". A
        /// null element gives null.
        /// </summary>
        protected string GetFio(XElement fioElement)
        {
            if (fioElement == null)
                return null;
            var lastname = fioElement.Attribute("Фамилия");
            var firstname = fioElement.Attribute("Имя");
            var secondname = fioElement.Attribute("Отчество");
            string lastn = lastname != null ? lastname.Value : string.Empty;
            string firstn = firstname != null ? firstname.Value : string.Empty;
            string secondn = secondname != null ? secondname.Value : string.Empty;
            return GetFio(lastn, firstn, secondn).Trim();
        }
        
        protected string ReadUdLichn(XElement element)
        {
            // Returns null for a null element or one without attributes. With only one of the two
            // attributes present, the other side of the comma stays empty.
            if (element == null || !element.HasAttributes) 
                return null;
            string kvd = element.Attribute("КодВидДок")?.Value;
            string snd = element.Attribute("СерНомДок")?.Value;
            return GetUdLichn(kvd, snd);
        }
    }
}
