/*
 * Describes one FNS document for classification: form names, KND, reporting period, sender and
 * tax-office codes, an open list of extra properties and a form version number (Gfv), all
 * serialized to XML in a fixed element order. The convenience constructor reads values from a
 * Form, an IPropertiesGetter and the classification service, then hands them to the full
 * constructor. The full constructor turns some empty strings into null, copies the property list
 * and works out Gfv. Equals and GetHashCode read the same set of fields; SenderInn, SenderKpp,
 * MriCode, MriCodeProvidedByForm and KodNo are not part of it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;
using Kontur.FormsClassification;
using Kontur.FormsClassification.Trash;

namespace TelnoVik.Formats.Fns
{
    [Serializable]
    public class FnsDocument : IEquatable<FnsDocument>, IFnsDocument, IDocument
    {
        /// <summary>
        /// Builds from a classified form. MriCodeProvidedByForm is true only when the service
        /// reports the form's content type as Descriptive. form.Id goes in as gfv, so Gfv equals
        /// form.Id unless the id is 0.
        /// </summary>
        public FnsDocument(IClassificationTrash classificationTrash, Form form, IPropertiesGetter getter)
            : this(classificationTrash,
                form.Name,
                form.ShortName,
                form.FormatProperties["КНД"],
                getter.PrizVidDoc,
                getter.ReportingPeriod,
                getter.SenderInn,
                getter.SenderKpp,
                getter.TaxPayer,
                getter.IfnsCode,
                classificationTrash.GetContentType(form.Id) == ContentType.Descriptive,
                getter.MriCode,
                classificationTrash.GetTypeInf(form.Id), // нужно дтя определения Инф-сообщением или НСИ у ФНС
                getter.KodNo,
                getter.AdditionalProperties,
                form.Id)
        {
            // Adds the version to the property list when the getter supplied no Gfv entry; the
            // check reads the getter's list, not the copy. Example: form.Id 0 and no entry gives
            // Gfv 0 plus an added entry ("Gfv", "0"). With form.Id 12 and an entry "5", Gfv is 12
            // and the entry "5" is kept.
            if (getter.AdditionalProperties.All(x => x.Key != "Gfv"))
            {
                AdditionalProperties.Add(new PropEntry("Gfv", form.Id.ToString()));
            }
        }

        /// <summary>
        /// Full constructor. FormName, Knd, PrizVidDoc and MriCode map empty to null, while
        /// SenderInn, SenderKpp, IfnsCode, InfType and KodNo are stored exactly as passed. As a
        /// result, an empty IfnsCode still differs from a null one in Equals.
        /// </summary>
        public FnsDocument(IClassificationTrash classificationTrash,
            string formName,
            string shortFormName,
            string knd,
            string prizVidDoc,
            DatePeriod reportingPeriod,
            string senderInn,
            string senderKpp,
            TaxPayer taxPayer,
            string ifnsCode,
            bool mriCodeProvidedByForm,
            string mriCode,
            string infType,
            string kodNo,
            IEnumerable<PropEntry> additionalProperties,
            int gfv = 0)
        {
            FormName = NullIfEmptyString(formName);
            // Falls back to the full name, so ShortFormName is null only when both names are null
            // or empty.
            ShortFormName = string.IsNullOrEmpty(shortFormName)
                ? NullIfEmptyString(formName)
                : shortFormName;
            Knd = NullIfEmptyString(knd);
            PrizVidDoc = NullIfEmptyString(prizVidDoc);
            ReportingPeriod = reportingPeriod;
            SenderInn = senderInn;
            SenderKpp = senderKpp;
            TaxPayer = taxPayer;
            IfnsCode = ifnsCode;
            MriCodeProvidedByForm = mriCodeProvidedByForm;
            MriCode = NullIfEmptyString(mriCode);
            InfType = infType;
            KodNo = kodNo;

            // Copies into a new list so the caller's sequence is not shared; a null sequence
            // yields an empty list, so Equals and GetHashCode always have a list to read after
            // this constructor.
            AdditionalProperties = new List<PropEntry>(additionalProperties ?? new PropEntry[0]);
            Gfv = gfv;
            // A non-zero gfv argument wins, and the "Gfv" property is consulted only when it is 0.
            // Example: an entry "7" gives Gfv 7, while "x7" fails TryParse and Gfv stays 0.
            if (Gfv == 0 && AdditionalProperties.Contains("Gfv"))
            {
                int.TryParse(AdditionalProperties.GetValue("Gfv"), out var gfvField);
                Gfv = gfvField;
            }
            DocType = DocumentType.Fns;
        }


        /// <summary>
        /// Only for the XML serializer: every field, AdditionalProperties and DocType included,
        /// keeps its default until the serializer sets the properties.
        /// </summary>
        [Obsolete("serialization")]
        public FnsDocument()
        {
        }
        /// <summary>
        /// The Order values 1 to 16 fix the XML element sequence regardless of declaration order.
        /// XmlSerializer requires Order on every serialized member once any member has one, so a
        /// new property needs its own Order.
        /// </summary>
        [Usage("dc, display")]
        [XmlElement(Order = 1)]
        public string FormName
        {
            get { return formName; }
            set { formName = value; }
        }

        [Usage("dc, display")]
        [XmlElement(Order = 2)]
        public string ShortFormName
        {
            get { return shortFormName; }
            set { shortFormName = value; }
        }

        //Код по КНД
        [Usage("dc, display")]
        [XmlElement(Order = 4)]
        public string Knd
        {
            get { return knd; }
            set { knd = value; }
        }

        [Usage("logic")]
        [XmlElement(Order = 15)]
        public bool MriCodeProvidedByForm
        {
            get { return mriCodeProvidedByForm; }
            set { mriCodeProvidedByForm = value; }
        }

        #region IEquatable members

        /// <summary>
        /// Compares the property list with SetEquals, then each other field through static
        /// object.Equals, which treats two nulls as equal and otherwise calls the first value's
        /// Equals. Documents that differ only in sender INN, KPP, MriCode, MriCodeProvidedByForm or
        /// KodNo are equal.
        /// </summary>
        public bool Equals(FnsDocument fnsDocument)
        {
            if (fnsDocument == null) return false;
            if (ReferenceEquals(this, fnsDocument)) return true;

            if (!AdditionalProperties.SetEquals(fnsDocument.AdditionalProperties)) return false;
            if (!Equals(FormName, fnsDocument.FormName)) return false;
            if (!Equals(ShortFormName, fnsDocument.ShortFormName)) return false;
            if (!Equals(Knd, fnsDocument.Knd)) return false;
            if (!Equals(PrizVidDoc, fnsDocument.PrizVidDoc)) return false;
            if (!Equals(ReportingPeriod, fnsDocument.ReportingPeriod)) return false;
            if (!Equals(TaxPayer, fnsDocument.TaxPayer)) return false;
            if (!Equals(IfnsCode, fnsDocument.IfnsCode)) return false;
            if (!Equals(InfType, fnsDocument.InfType)) return false;
            if (!Equals(Gfv, fnsDocument.Gfv)) return false;
            if (!Equals(DocType, fnsDocument.DocType)) return false;

            return true;
        }
        [Usage("dc, display")]
        [XmlElement(Order = 3)]
        public DatePeriod ReportingPeriod
        {
            get { return reportingPeriod; }
            set { reportingPeriod = value; }
        }

        [Usage("dc, display")]
        [XmlElement(Order = 5)]
        public string PrizVidDoc
        {
            get { return prizVidDoc; }
            set { prizVidDoc = value; }
        }

        [Usage("logic (выбор ИФНС), display")]
        [XmlElement(Order = 6)]
        public string IfnsCode
        {
            get { return ifnsCode; }
            set { ifnsCode = value; }
        }
        [Usage("dc")]
        [XmlElement(Order = 7)]
        public string SenderInn
        {
            get { return senderInn; }
            set { senderInn = value; }
        }

        [Usage("dc")]
        [XmlElement(Order = 8)]
        public string SenderKpp
        {
            get { return senderKpp; }
            set { senderKpp = value; }
        }

        [Usage("dc, display, logic (выбор УЗ, фильтр организаций)")]
        [XmlElement(Order = 9)]
        public TaxPayer TaxPayer
        {
            get { return taxPayer; }
            set { taxPayer = value; }
        }

        [Usage("dc, server")]
        [XmlElement(Order = 10)]
        public string InfType
        {
            get { return infType; }
            set { infType = value; }
        }

        [XmlElement(Order = 11)]
        public int Gfv
        {
            get { return gfv; }
            set { gfv = value; }
        }

        [XmlElement(Order = 12)]
        public DocumentType DocType
        {
            get { return docType; }
            set { docType = value; }
        }

        // Набор дополнительных полей шаблона
        [Usage("dc")]
        [XmlArray(Order = 13)]
        public List<PropEntry> AdditionalProperties
        {
            get { return additionalProperties; }
            set { additionalProperties = value; }
        }

        [Usage("dc, display, logic, server")]
        [XmlElement(Order = 14)]
        public string MriCode
        {
            get { return mriCode; }
            set { mriCode = value; }
        }

        [Usage("forms.api")]
        [XmlElement(Order = 16)]
        public string KodNo
        {
            get { return kodNo; }
            set { kodNo = value; }
        }

        #endregion

        #region Overriden methods

        /// <summary>
        /// A null or non-FnsDocument argument becomes null through the as cast, and the typed
        /// Equals then returns false.
        /// </summary>
        public override bool Equals(object obj)
        {
            if (ReferenceEquals(this, obj)) return true;

            return Equals(obj as FnsDocument);
        }

        /// <summary>
        /// Starts from GetSetHashCode of the property list, the counterpart of the SetEquals test,
        /// then folds in each field Equals compares, multiplying by 29 at each step; a null field
        /// adds 0.
        /// </summary>
        public override int GetHashCode()
        {
            var hash = AdditionalProperties.GetSetHashCode();
            hash = 29 * hash + (FormName != null ? FormName.GetHashCode() : 0);
            hash = 29 * hash + (ShortFormName != null ? ShortFormName.GetHashCode() : 0);
            hash = 29 * hash + (Knd != null ? Knd.GetHashCode() : 0);
            hash = 29 * hash + (PrizVidDoc != null ? PrizVidDoc.GetHashCode() : 0);
            hash = 29 * hash + (ReportingPeriod != null ? ReportingPeriod.GetHashCode() : 0);
            hash = 29 * hash + (TaxPayer != null ? TaxPayer.GetHashCode() : 0);
            hash = 29 * hash + (IfnsCode != null ? IfnsCode.GetHashCode() : 0);
            hash = 29 * hash + (InfType != null ? InfType.GetHashCode() : 0);
            hash = 29 * hash + Gfv.GetHashCode();
            hash = 29 * hash + DocType.GetHashCode();

            return hash;
        }

        #endregion

        #region Private methods

        /// <summary>
        /// Maps both null and "" to null, so an absent value is stored one way only.
        /// </summary>
        private static string NullIfEmptyString(string s)
        {
            return (string.IsNullOrEmpty(s)) ? null : s;
        }

        #endregion

        private string formName;
        private string shortFormName;
        private string knd;
        private string prizVidDoc;
        private DatePeriod reportingPeriod;
        private string senderInn;
        private string senderKpp;
        private TaxPayer taxPayer;
        private string ifnsCode;
        private string mriCode;
        private string infType;
        private bool mriCodeProvidedByForm;
        private string kodNo;
        private int gfv;
        private DocumentType docType;

        private List<PropEntry> additionalProperties;
    }
}
