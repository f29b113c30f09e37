/*
 * Builds the properties of an FNS text or XML report on top of the F4 getter. The taxpayer comes
 * from the organisation requisites when ИННЮЛ is present, otherwise from the person's. The
 * additional properties are the base ones with ContentType and Filename replaced.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Kontur.FormsClassification.Core;
using TelnoVik.Formats.Fns.ReportingPeriodReaders;

namespace TelnoVik.Formats.Fns.PropertiesGetters
{
    /// <summary>
    /// Getter for the text reports of formats 2 and 3 (code page 866, one "code:value" requisite a
    /// line, read by the text reader FnsRequisiteReader picks for content that is not XML). The file
    /// name is not in the content, so a "Filename" among the input properties is kept.
    /// </summary>
    public class PropertiesGetterTxt : PropertiesGetterF4
    {
        /// <summary>
        /// Null when the first constructor is used; then no Filename is taken from input.
        /// </summary>
        private readonly IEnumerable<PropEntry> inputProperties;
        private readonly bool isXml;

        public PropertiesGetterTxt(IClassificationProvider classificationProvider, Stream content, int gfv,
                                   AbstractReportingPeriodReader pr, bool isXml)
            : this(classificationProvider, content, gfv, pr, null, isXml)
        {
        }

        public PropertiesGetterTxt(IClassificationProvider classificationProvider, Stream content, int gfv,
                                   AbstractReportingPeriodReader pr, IEnumerable<PropEntry> inputProperties, bool isXml)
            : base(classificationProvider, content, gfv, pr)
        {
            this.inputProperties = inputProperties;
            this.isXml = isXml;
        }

        protected override string PrizVidDocName => "ПризВидДок";

        public override TaxPayer TaxPayer
        {
            get
            {
                string inn;
                // An organisation is checked first; for a person, ФИО fills both the name and the
                // last argument, and KPP stays null.
                if ((inn = reader.Read("ИННЮЛ")) != null)
                    return new TaxPayer(reader.Read("НаимЮЛПол"), inn, reader.Read("КППЮЛ"));
                if ((inn = reader.Read("ИННФЛ")) != null)
                    return new TaxPayer(reader.Read("ФИО"), inn, null, reader.Read("ФИО"));
                // Reached only when neither ИННЮЛ nor ИННФЛ is present.
                throw new DocumentFormatException("Не удалось определить информацию о налогоплательщике");
            }
        }

        protected override HashSet<PropEntry> GetAdditionalProperties()
        {
            var entries = base.GetAdditionalProperties();
            if (!isXml)
            {
                // Removing before Add is needed because PropEntry equality is by key alone, so
                // HashSet.Add would keep the old entry and drop the new value.
                entries.RemoveWhere(e => e.Key == "ContentType");
                entries.Add(new PropEntry("ContentType", "plain866"));
            }
            // A Filename from the input properties replaces the base one; a null list or a missing
            // key leaves the base entry as it is.
            var filename = inputProperties?.GetValueOrDefault("Filename");
            if (filename != null)
            {
                entries.RemoveWhere(e => e.Key == "Filename");
                entries.Add(new PropEntry("Filename", filename));
            }
            return entries;
        }
    }
}
