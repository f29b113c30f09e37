/*
 * Holds the metadata of one statistics report and gives it value equality. The main constructor
 * normalizes its inputs: empty strings become null, the short form name falls back to the form
 * name, a null property list becomes empty, and Gfv may come from the properties. It also marks
 * DocType as Stat. The parameterless constructor leaves every field for the XML serializer to
 * fill. Equals compares the property list as a set and then every scalar property, while
 * GetHashCode hashes only the scalars, so equal documents still hash alike.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using Kontur.FormsClassification;

namespace TelnoVik.Formats.Stat
{
    [Serializable]
    public class StatDocument : IDocument, IEquatable<StatDocument>
    {
        public StatDocument(string formName, string shortFormName, int periodCode, string periodCodeString,
                            DatePeriod reportingPeriod, string periodDescription,
                            string okpo, string okud,
                            string idf, string idp, StatDocumentType reportType,
                            string fileName, IEnumerable<PropEntry> additionalProperties, int gfv)
        {
            FormName = NullIfEmptyString(formName);
            // An empty short name falls back to the form name. For example, ("1-T", "") gives
            // "1-T" and ("", "") gives null; a non-empty short name is kept as given.
            ShortFormName = string.IsNullOrEmpty(shortFormName) ? NullIfEmptyString(formName) : shortFormName;
            PeriodCode = periodCode;
            // Unlike the other strings, PeriodCodeString is stored as passed, so an empty string
            // stays empty and is not equal to null in Equals.
            PeriodCodeString = periodCodeString;
            ReportingPeriod = reportingPeriod;
            PeriodDescription = NullIfEmptyString(periodDescription);
            Okpo = NullIfEmptyString(okpo);
            Okud = NullIfEmptyString(okud);
            Idf = NullIfEmptyString(idf);
            Idp = NullIfEmptyString(idp);
            ReportType = reportType;
            FileName = NullIfEmptyString(fileName);
            // The list is copied, so later changes to the caller's sequence do not reach this
            // document; a null sequence becomes an empty list.
            this.additionalProperties = new List<PropEntry>(additionalProperties ?? new PropEntry[0]);
            Gfv = gfv;
            // An explicit non-zero gfv wins. With 0 and a "Gfv" property of "12", Gfv becomes 12.
            // If that property does not parse, TryParse leaves localGfv at 0, so Gfv stays 0.
            if (Gfv == 0 && AdditionalProperties.Contains("Gfv"))
            {
                int localGfv;
                int.TryParse(AdditionalProperties.GetValue("Gfv"), out localGfv);
                Gfv = localGfv;
            }
            DocType = DocumentType.Stat;
        }

        /// <summary>
        /// Parameterless constructor for XML serialization; it leaves the property list null, so
        /// Equals throws until AdditionalProperties is set.
        /// </summary>
        [Obsolete("serialization")]
        public StatDocument()
        {
        }

        [XmlElement]
        public string FormName { get; set; }

        [XmlElement]
        public string ShortFormName { get; set; }

        [XmlElement]
        public int PeriodCode { get; set; }

        /// <summary>
        /// This property has no XmlElement attribute, yet as a public read/write property it is
        /// still written as an element by the XML serializer.
        /// </summary>
        public string PeriodCodeString { get; set; }

        [XmlElement]
        public DatePeriod ReportingPeriod { get; set; }

        [XmlElement]
        public string PeriodDescription { get; set; }

        [XmlElement]
        public string Okpo { get; set; }

        [XmlElement]
        public string Okud { get; set; }

        [XmlElement]
        public string Idf { get; set; }

        [XmlElement]
        public string Idp { get; set; }

        [XmlElement]
        public StatDocumentType ReportType { get; set; }

        [XmlElement]
        public string FileName { get; set; }

        [XmlElement]
        public int Gfv { get; set; }

        [XmlElement]
        public DocumentType DocType { get; set; }

        [XmlArray]
        public List<PropEntry> AdditionalProperties
        {
            get { return additionalProperties; }
            set { additionalProperties = value; }
        }

        /// <summary>
        /// Returns false at the first difference, checking null, then same reference, then the
        /// property list, then each scalar in declaration order. object.Equals handles nulls on
        /// either side and boxes the int and enum values.
        /// </summary>
        public bool Equals(StatDocument statDocument)
        {
            if (statDocument == null)
                return false;
            if (ReferenceEquals(this, statDocument))
                return true;
            if (!AdditionalProperties.SetEquals(statDocument.AdditionalProperties))
                return false;
            if (!Equals(FormName, statDocument.FormName))
                return false;
            if (!Equals(ShortFormName, statDocument.ShortFormName))
                return false;
            if (!Equals(PeriodCode, statDocument.PeriodCode))
                return false;
            if (!Equals(PeriodCodeString, statDocument.PeriodCodeString))
                return false;
            if (!Equals(ReportingPeriod, statDocument.ReportingPeriod))
                return false;
            if (!Equals(PeriodDescription, statDocument.PeriodDescription))
                return false;
            if (!Equals(Okpo, statDocument.Okpo))
                return false;
            if (!Equals(Okud, statDocument.Okud))
                return false;
            if (!Equals(Idf, statDocument.Idf))
                return false;
            if (!Equals(Idp, statDocument.Idp))
                return false;
            if (!Equals(ReportType, statDocument.ReportType))
                return false;
            if (!Equals(FileName, statDocument.FileName))
                return false;
            if (!Equals(Gfv, statDocument.Gfv))
                return false;
            if (!Equals(DocType, statDocument.DocType))
                return false;
            return true;
        }

        /// <summary>
        /// A null or non-StatDocument argument becomes null through the as cast and so compares
        /// unequal.
        /// </summary>
        public override bool Equals(object obj)
        {
            if (ReferenceEquals(this, obj))
                return true;
            return Equals(obj as StatDocument);
        }

        public override int GetHashCode()
        {
            // The property list is left out of the hash, since Equals compares the lists as sets.
            int result = 0;
            // Each step multiplies by 29 and adds the next field's hash, with null counting as 0.
            // The sum may overflow, which wraps in an unchecked context.
            result = 29 * result + (FormName != null ? FormName.GetHashCode() : 0);
            result = 29 * result + (ShortFormName != null ? ShortFormName.GetHashCode() : 0);
            result = 29 * result + PeriodCode.GetHashCode();
            result = 29 * result + (PeriodCodeString != null ? PeriodCodeString.GetHashCode() : 0);
            result = 29 * result + (ReportingPeriod != null ? ReportingPeriod.GetHashCode() : 0);
            result = 29 * result + (PeriodDescription != null ? PeriodDescription.GetHashCode() : 0);
            result = 29 * result + (Okpo != null ? Okpo.GetHashCode() : 0);
            result = 29 * result + (Okud != null ? Okud.GetHashCode() : 0);
            result = 29 * result + (Idf != null ? Idf.GetHashCode() : 0);
            result = 29 * result + (Idp != null ? Idp.GetHashCode() : 0);
            result = 29 * result + ReportType.GetHashCode();
            result = 29 * result + (FileName != null ? FileName.GetHashCode() : 0);
            result = 29 * result + Gfv.GetHashCode();
            result = 29 * result + DocType.GetHashCode();
            return result;
        }
        
        private static string NullIfEmptyString(string s)
        {
            return string.IsNullOrEmpty(s) ? null : s;
        }

        #region private fields

        private List<PropEntry> additionalProperties;

        #endregion
    }
}
