/*
 * Holds the metadata of one FSS report: form names, period code and period, correction number,
 * organization identifiers, file name, extra properties and a form version number, serialized to
 * XML. The constructor turns empty strings into null and lets the short name fall back to the full
 * one. It also copies the property list and takes Gfv from a "Gfv" property when the argument is
 * 0. Equals compares every public property including that list.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using Kontur.FormsClassification;

namespace TelnoVik.Formats.Fss
{
    [Serializable]
    public class FssDocument : IEquatable<FssDocument>, IDocument
    {
        /// <param name="formName">Полное имя формы</param>
        /// <param name="shortFormName">Краткое (сокрщённое) имя формы</param>
        /// <param name="periodCode">Код периода</param>
        /// <param name="reportingPeriod">Код и собственно период</param>
        /// <param name="periodDescription">Описание периода</param>
        /// <param name="numCorr">Номер корректировки (идентификатор перезаполнения документа)</param>
        /// <param name="name">Наименование организации</param>
        /// <param name="inn">ИНН</param>
        /// <param name="kpp">КПП</param>
        /// <param name="ogrn">ОГРН</param>
        /// <param name="regNum">Регистрационный номер</param>
        /// <param name="dopNum">Номер филиала</param>
        /// <param name="kpsNum">Код подсистемы</param>
        /// <param name="upoln">Уполномоченный</param>
        /// <param name="fileName">Имя файла</param>
        public FssDocument(string formName, string shortFormName, int periodCode, DatePeriod reportingPeriod,
                           string periodDescription, string numCorr,
                           string name, string inn, string kpp, string ogrn,
                           string regNum, string dopNum, string kpsNum, string upoln,
                           string fileName, IEnumerable<PropEntry> additionalProperties, int gfv)
        {
            // Every string argument except shortFormName passes through NullIfEmptyString, so ""
            // and null end up stored the same and compare equal. Values assigned later through the
            // property setters skip this step.
            this.formName = NullIfEmptyString(formName);
            // Example: shortFormName "" with formName "Report" gives "Report"; if both are empty,
            // the result is null.
            this.shortFormName = string.IsNullOrEmpty(shortFormName) ? NullIfEmptyString(formName) : shortFormName;

            this.periodCode = periodCode;
            this.reportingPeriod = reportingPeriod;
            this.numCorr = NullIfEmptyString(numCorr);

            this.name = NullIfEmptyString(name);
            this.inn = NullIfEmptyString(inn);
            this.kpp = NullIfEmptyString(kpp);
            this.ogrn = NullIfEmptyString(ogrn);
            this.regNum = NullIfEmptyString(regNum);
            this.dopNum = NullIfEmptyString(dopNum);
            this.kpsNum = NullIfEmptyString(kpsNum);
            this.upoln = NullIfEmptyString(upoln);

            this.periodDescription = NullIfEmptyString(periodDescription);
            this.fileName = NullIfEmptyString(fileName);
            // A new list, so the caller's sequence is not shared; a null argument yields an empty
            // list for Equals to pass to SetEquals.
            this.additionalProperties = new List<PropEntry>(additionalProperties ?? new PropEntry[0]);
            this.gfv = gfv;
            // A non-zero gfv argument is kept; only 0 sends the lookup to the "Gfv" property.
            if (this.gfv == 0 && this.additionalProperties.Contains("Gfv"))
            {
                // TryParse writes straight into the field and leaves it 0 when the value is not an
                // integer, for example "abc".
                int.TryParse(this.additionalProperties.GetValue("Gfv"), out this.gfv);
            }
            docType = DocumentType.Fss;
        }


        /// <summary>
        /// For XML deserialization only: fields keep their defaults until the serializer sets the
        /// properties, so DocType is whatever the XML holds, or the enum default.
        /// </summary>
        [Obsolete("serialization")]
        public FssDocument()
        {
        }
        /// <summary>
        /// These elements carry no Order values, so a new property can be added without assigning
        /// one.
        /// </summary>
        [XmlElement]
        public string FormName
        {
            get { return formName; }
            set { formName = value; }
        }

        [XmlElement]
        public string ShortFormName
        {
            get { return shortFormName; }
            set { shortFormName = value; }
        }

        /// <summary>
        /// An int, so unlike the string fields it is never null and always feeds its value into
        /// Equals and the hash.
        /// </summary>
        [XmlElement]
        public int PeriodCode
        {
            get { return periodCode; }
            set { periodCode = value; }
        }

        [XmlElement]
        public DatePeriod ReportingPeriod
        {
            get { return reportingPeriod; }
            set { reportingPeriod = value; }
        }

        [XmlElement]
        public string PeriodDescription
        {
            get { return periodDescription; }
            set { periodDescription = value; }
        }

        [XmlElement]
        public string NumCorr
        {
            get { return numCorr; }
            set { numCorr = value; }
        }

        [XmlElement]
        public string Name
        {
            get { return name; }
            set { name = value; }
        }

        [XmlElement]
        public string Inn
        {
            get { return inn; }
            set { inn = value; }
        }

        [XmlElement]
        public string Kpp
        {
            get { return kpp; }
            set { kpp = value; }
        }

        [XmlElement]
        public string Ogrn
        {
            get { return ogrn; }
            set { ogrn = value; }
        }

        [XmlElement]
        public string RegNum
        {
            get { return regNum; }
            set { regNum = value; }
        }

        [XmlElement]
        public string DopNum
        {
            get { return dopNum; }
            set { dopNum = value; }
        }

        [XmlElement]
        public string KpsNum
        {
            get { return kpsNum; }
            set { kpsNum = value; }
        }

        [XmlElement]
        public string Upoln
        {
            get { return upoln; }
            set { upoln = value; }
        }

        [XmlElement]
        public string FileName
        {
            get { return fileName; }
            set { fileName = value; }
        }

        [XmlElement]
        public int Gfv
        {
            get { return gfv; }
            set { gfv = value; }
        }

        [XmlElement]
        public DocumentType DocType
        {
            get { return docType; }
            set { docType = value; }
        }

        [XmlArray]
        public List<PropEntry> AdditionalProperties
        {
            get { return additionalProperties; }
            set { additionalProperties = value; }
        }

        #region IEquatable members

        /// <summary>
        /// Checks the property list with SetEquals, then 17 fields through static object.Equals,
        /// which accepts nulls. Inn, Kpp, Ogrn and RegNum are included, so the same form filed by
        /// another organization is not equal.
        /// </summary>
        public bool Equals(FssDocument fssDocument)
        {
            if (fssDocument == null) return false;
            if (ReferenceEquals(this, fssDocument)) return true;
            if (!AdditionalProperties.SetEquals(fssDocument.AdditionalProperties)) return false;
            if (!Equals(FormName, fssDocument.FormName)) return false;
            if (!Equals(ShortFormName, fssDocument.ShortFormName)) return false;
            if (!Equals(PeriodCode, fssDocument.PeriodCode)) return false;
            if (!Equals(ReportingPeriod, fssDocument.ReportingPeriod)) return false;
            if (!Equals(PeriodDescription, fssDocument.PeriodDescription)) return false;
            if (!Equals(NumCorr, fssDocument.NumCorr)) return false;
            if (!Equals(Name, fssDocument.Name)) return false;
            if (!Equals(Inn, fssDocument.Inn)) return false;
            if (!Equals(Kpp, fssDocument.Kpp)) return false;
            if (!Equals(Ogrn, fssDocument.Ogrn)) return false;
            if (!Equals(RegNum, fssDocument.RegNum)) return false;
            if (!Equals(DopNum, fssDocument.DopNum)) return false;
            if (!Equals(KpsNum, fssDocument.KpsNum)) return false;
            if (!Equals(Upoln, fssDocument.Upoln)) return false;
            if (!Equals(FileName, fssDocument.FileName)) return false;
            if (!Equals(Gfv, fssDocument.Gfv)) return false;
            if (!Equals(DocType, fssDocument.DocType)) return false;
            return true;
        }

        #endregion

        #region Overriden methods

        /// <summary>
        /// A null argument or one of another type becomes null through the as cast, which gives
        /// false.
        /// </summary>
        public override bool Equals(object obj)
        {
            if (ReferenceEquals(this, obj)) return true;

            return Equals(obj as FssDocument);
        }

        /// <summary>
        /// Hashes the fields that Equals compares, except the property list, mixed with
        /// multiplier 29; overflow wraps.
        /// </summary>
        public override int GetHashCode()
        {
            // The property list is compared as a set, so it is left out of the hash.
            var hash = 0;
            hash = 29 * hash + (FormName != null ? FormName.GetHashCode() : 0);
            hash = 29 * hash + (ShortFormName != null ? ShortFormName.GetHashCode() : 0);
            hash = 29 * hash + PeriodCode.GetHashCode();
            hash = 29 * hash + (ReportingPeriod != null ? ReportingPeriod.GetHashCode() : 0);
            hash = 29 * hash + (PeriodDescription != null ? PeriodDescription.GetHashCode() : 0);
            hash = 29 * hash + (NumCorr != null ? NumCorr.GetHashCode() : 0);
            hash = 29 * hash + (Name != null ? Name.GetHashCode() : 0);
            hash = 29 * hash + (Inn != null ? Inn.GetHashCode() : 0);
            hash = 29 * hash + (Kpp != null ? Kpp.GetHashCode() : 0);
            hash = 29 * hash + (Ogrn != null ? Ogrn.GetHashCode() : 0);
            hash = 29 * hash + (RegNum != null ? RegNum.GetHashCode() : 0);
            hash = 29 * hash + (DopNum != null ? DopNum.GetHashCode() : 0);
            hash = 29 * hash + (KpsNum != null ? KpsNum.GetHashCode() : 0);
            hash = 29 * hash + (Upoln != null ? Upoln.GetHashCode() : 0);
            hash = 29 * hash + (FileName != null ? FileName.GetHashCode() : 0);
            // Example: with every string and ReportingPeriod null and PeriodCode 0, hash is still
            // 0 here. Gfv 5 then makes it 5, and the DocType step yields 145 plus DocType's own
            // hash.
            hash = 29 * hash + Gfv.GetHashCode();
            hash = 29 * hash + DocType.GetHashCode();
            return hash;
        }

        #endregion

        #region Private methods

        /// <summary>
        /// Returns null for both null and empty input; any other string is returned unchanged.
        /// </summary>
        private static string NullIfEmptyString(string s)
        {
            return string.IsNullOrEmpty(s) ? null : s;
        }

        #endregion

        /// <summary>
        /// Backing fields for the properties above; the constructor writes them directly rather
        /// than through the setters.
        /// </summary>
        private string formName;
        private string shortFormName;
        private int periodCode;
        private DatePeriod reportingPeriod;
        private string periodDescription;
        // номер корректировки
        private string numCorr;

        private string name;
        private string inn;

        private string kpp;
        private string ogrn;

        private string regNum;
        private string dopNum;

        private string kpsNum;
        // уполномоченный
        private string upoln;

        private string fileName;
        private List<PropEntry> additionalProperties;
        /// <summary>
        /// Kept as a field because the constructor passes it as an out argument to int.TryParse,
        /// which a property cannot receive.
        /// </summary>
        private int gfv;
        private DocumentType docType;
    }
}
