/*
 * Immutable model of a PFR document. Its constructor checks the form name, stores the descriptive
 * values and a copy of the property list, and settles the gfv number. Every value except
 * AdditionalProperties is read-only after construction. Equality and hashing both cover all
 * values, with the property list compared and hashed as an unordered set.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;

using Kontur.FormsClassification;


namespace TelnoVik.Formats.Pfr
{
    public class PfrDocument : IEquatable<PfrDocument>, IDocument
    {
        /// <summary>
        /// Readonly, yet the constructor can still pass it as the out target of TryParse.
        /// </summary>
        private readonly int gfv;

        public PfrDocument(string fileName,
                           string formName,
                           int bunchNumber,
                           DatePeriod reportingPeriod,
                           string regNumber,
                           string correctionType,
                           string formType,
                           IEnumerable<PropEntry> additionalProperties,
                           int gfv = 0,
                           string orgName = null,
                           string inn = null,
                           string kpp = null)
        {
            // A null or empty form name rejects the document with DocumentFormatException before
            // any property is assigned.
            if (string.IsNullOrEmpty(formName))
            {
                throw new DocumentFormatException("Не указано имя формы.");
            }

            FileName = fileName;
            FormName = formName;
            FormType = formType;
            CorrectionType = correctionType;
            RegNumber = regNumber;
            ReportingPeriod = reportingPeriod;
            BunchNumber = bunchNumber;
            // Copied, so the caller's sequence is never altered; a null sequence becomes an empty
            // list.
            AdditionalProperties = new List<PropEntry>(additionalProperties ?? new PropEntry[] { });
            this.gfv = gfv;
            // Only gfv 0 falls back to the Gfv entry, read with GetValue. Example: an entry "1234"
            // gives 1234, while a non-numeric value leaves gfv at 0 because TryParse writes 0 on
            // failure.
            if (this.gfv == 0 && AdditionalProperties.Contains("Gfv"))
            {
                int.TryParse(AdditionalProperties.GetValue("Gfv"), out this.gfv);
            }

            DocType = DocumentType.Pfr;
            OrgName = orgName;
            Inn = inn;
            Kpp = kpp;
        }

        [Usage("logic")]
        public string FileName { get; }

        [Usage("display, logic")]
        public string FormName { get; }

        [Usage("display, logic")]
        public int BunchNumber { get; }

        [Usage("logic")]
        public DatePeriod ReportingPeriod { get; }

        [Usage("logic")]
        public string RegNumber { get; }

        [Usage("display")]
        public string CorrectionType { get; }

        [Usage("dispaly")]
        public string FormType { get; }

        [XmlElement]
        public DocumentType DocType { get; }

        /// <summary>
        /// The only settable member. Replacing or changing the list changes both Equals and
        /// GetHashCode, so do not do it while the instance is a key in a hash-based collection.
        /// </summary>
        [Usage("dc")]
        [XmlElement("AdditionalProperties")]
        public List<PropEntry> AdditionalProperties { get; set; }

        [XmlElement]
        public string OrgName { get; }

        [XmlElement]
        public string Inn { get; }

        [XmlElement]
        public string Kpp { get; }

        [XmlElement]
        public int Gfv => gfv;

        #region equality members

        /// <summary>
        /// Compares every value. The list check calls SetEquals on this instance's list, so entry
        /// order is ignored and this instance's list must not be null.
        /// </summary>
        public bool Equals(PfrDocument other)
        {
            if (other == null)
            {
                return false;
            }
            if (ReferenceEquals(this, other))
            {
                return true;
            }
            return Equals(other.FormName, FormName)
                   && Equals(other.FileName, FileName)
                   && other.BunchNumber == BunchNumber
                   && Equals(other.ReportingPeriod, ReportingPeriod)
                   && Equals(other.RegNumber, RegNumber)
                   && Equals(other.CorrectionType, CorrectionType)
                   && Equals(other.FormType, FormType)
                   && Equals(other.gfv, gfv)
                   && Equals(other.DocType, DocType)
                   && Equals(other.OrgName, OrgName)
                   && Equals(other.Inn, Inn)
                   && Equals(other.Kpp, Kpp)
                   && AdditionalProperties.SetEquals(other.AdditionalProperties);
        }

        public override bool Equals(object obj)
        {
            if (obj == null)
            {
                return false;
            }
            if (ReferenceEquals(this, obj))
            {
                return true;
            }
            // An exact type match is required, so an instance of a derived type is never equal to
            // a PfrDocument.
            if (obj.GetType() != typeof(PfrDocument))
            {
                return false;
            }
            return Equals((PfrDocument)obj);
        }

        /// <summary>
        /// The hash uses the distinct contents of the list regardless of order, so two equal
        /// documents with distinct lists hash the same.
        /// </summary>
        public override int GetHashCode()
        {
            // ReSharper disable NonReadonlyMemberInGetHashCode
            return ((((((((((((FormName != null ? FormName.GetHashCode() : 0) * 397 ^ (FileName != null ? FileName.GetHashCode() : 0)) * 397 ^ BunchNumber) * 397 ^ (ReportingPeriod != null ? ReportingPeriod.GetHashCode() : 0)) * 397 ^ (RegNumber != null ? RegNumber.GetHashCode() : 0)) * 397 ^ (CorrectionType != null ? CorrectionType.GetHashCode() : 0)) * 397 ^ (FormType != null ? FormType.GetHashCode() : 0)) * 397 ^ AdditionalProperties.GetSetHashCode()) * 397 ^ gfv.GetHashCode()) * 397 ^ DocType.GetHashCode()) * 397 ^ (OrgName != null ? OrgName.GetHashCode() : 0)) * 397 ^ (Inn != null ? Inn.GetHashCode() : 0)) * 397 ^ (Kpp != null ? Kpp.GetHashCode() : 0);
        }
        #endregion
    }
}
