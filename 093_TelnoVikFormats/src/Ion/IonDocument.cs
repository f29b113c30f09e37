/*
 * Defines two serializable FNS document models, each implementing IFnsDocument with value
 * equality. IonDocument keeps most details in its own copy of an AdditionalProperties list. Its
 * form and FnsDocument constructors build the Sender and SenderInside TaxPayer values from that
 * list's SenderName, SenderInnInside and SenderKppInside entries, then pass everything to the main
 * constructor, which settles Gfv and InfType. ResponseFormat, FileId, FileName, ServiceId,
 * ServiceDescription and CreateDate are read back from that list on each access. IonDocumentOld
 * instead stores each value in its own field, takes Gfv from an IdHelperCore id and starts with an
 * empty property list. Both have parameterless constructors for XML serialization that assign
 * nothing.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Xml.Serialization;

using Kontur.FormsClassification;
using Kontur.FormsClassification.Trash;

using TelnoVik.Formats.Fns;


namespace TelnoVik.Formats.Ion
{
    [Serializable]
    public class IonDocument : IEquatable<IonDocument>, IFnsDocument
    {
        /// <summary>
        /// Builds from a classified form. Sender uses the getter's SenderInn and SenderKpp,
        /// SenderInside uses the Inside entries of its properties, and both share the SenderName
        /// entry. InfType is looked up from form.Id here, so the main constructor does not fall
        /// back to its own Gfv lookup.
        /// </summary>
        public IonDocument(IClassificationTrash classificationTrash, Form form, IPropertiesGetter getter)
            : this(classificationTrash, getter.ReportingPeriod, getter.IfnsCode, getter.MriCode, getter.TaxPayer,
                   new TaxPayer(getter.AdditionalProperties.GetValueOrDefault("SenderName"), getter.SenderInn, getter.SenderKpp, null),
                   new TaxPayer(getter.AdditionalProperties.GetValueOrDefault("SenderName"), getter.AdditionalProperties.GetValueOrDefault("SenderInnInside"), getter.AdditionalProperties.GetValueOrDefault("SenderKppInside"), null),
                   getter.AdditionalProperties, form.Id, classificationTrash.GetTypeInf(form.Id))
        {
            // Runs after the main constructor, so the entry lands in this document's own copy of
            // the list and never in the getter's properties. If the getter already held a Gfv
            // entry, the list ends up with two.
            AdditionalProperties.Add(new PropEntry("Gfv", form.Id.ToString()));
        }

        /// <summary>
        /// Copies an existing FnsDocument, taking its Gfv and InfType as they are. When its Gfv is
        /// 0, the main constructor may still recover a value from a Gfv property entry, and a null
        /// InfType is looked up again.
        /// </summary>
        public IonDocument(IClassificationTrash classificationTrash, FnsDocument fnsDocument)
            : this(classificationTrash, fnsDocument.ReportingPeriod, fnsDocument.IfnsCode, fnsDocument.MriCode, fnsDocument.TaxPayer,
                   new TaxPayer(fnsDocument.AdditionalProperties.GetValueOrDefault("SenderName"), fnsDocument.SenderInn, fnsDocument.SenderKpp, null),
                   new TaxPayer(fnsDocument.AdditionalProperties.GetValueOrDefault("SenderName"), fnsDocument.AdditionalProperties.GetValueOrDefault("SenderInnInside"), fnsDocument.AdditionalProperties.GetValueOrDefault("SenderKppInside"), null),
                   fnsDocument.AdditionalProperties, fnsDocument.Gfv, fnsDocument.InfType)
        {
        }

        public IonDocument(IClassificationTrash classificationTrash,
                           DatePeriod period,
                           string ifnsCode, string mriCode,
                           TaxPayer taxPayer,
                           TaxPayer sender,
                           TaxPayer senderInside,
                           IEnumerable<PropEntry> additionalProperties,
                           int gfv = 0,
                           string infType = null)
        {
            // Copies the incoming sequence, so later additions such as the form constructor's Gfv
            // entry do not touch the caller's collection. A null sequence becomes an empty list.
            AdditionalProperties = new List<PropEntry>(additionalProperties ?? new PropEntry[] { });
            Gfv = gfv;
            // An explicit gfv wins, and only 0 falls back to the Gfv property. Example: gfv 0 with
            // an entry of "1234" gives 1234, while a non-numeric entry leaves Gfv at 0 because
            // TryParse outputs 0 on failure.
            if (Gfv == 0 && AdditionalProperties.Contains("Gfv"))
            {
                int tmpGfv;
                int.TryParse(AdditionalProperties.GetValueOrDefault("Gfv"), out tmpGfv);
                Gfv = tmpGfv;
            }
            // The lookup uses the Gfv settled above, so a value recovered from the property list
            // also decides InfType.
            InfType = infType ?? classificationTrash.GetTypeInf(Gfv);
            Sender = sender;
            SenderInside = senderInside;
            TaxPayer = taxPayer;
            IfnsCode = ifnsCode;
            MriCode = mriCode;
            // Period and ReportingPeriod start as the same instance but are separate properties
            // afterwards. Setting one later does not change the other.
            Period = period;
            ReportingPeriod = period;
            DocType = DocumentType.Fns;
        }

        [Obsolete("serialization")]
        public IonDocument()
        {
        }

        [Usage("dc, display")]
        [XmlElement]
        public TaxPayer Sender { get; set; }

        [Usage("dc, display")]
        [XmlElement]
        public TaxPayer SenderInside { get; set; }

        [Usage("dc, display")]
        [XmlElement]
        public TaxPayer TaxPayer { get; set; }

        /// <summary>
        /// Read from the property list on every access rather than stored, and null when the
        /// ResponseFormat entry is absent. The same holds for FileId, ServiceDescription and
        /// FileName below.
        /// </summary>
        [Usage("dc, display")]
        [XmlElement]
        public string ResponseFormat => AdditionalProperties.GetValueOrDefault("ResponseFormat");

        [XmlElement]
        public DocumentType DocType { get; set; }

        [Usage("dc, display")]
        [XmlElement]
        public string MriCode { get; set; }

        [Usage("dc, display")]
        [XmlElement]
        public DatePeriod Period { get; set; }

        [Usage("dc, display")]
        public string FileId => AdditionalProperties.GetValueOrDefault("FileId");

        [Usage("dc, display")]
        [XmlElement]
        public string ServiceDescription => AdditionalProperties.GetValueOrDefault("ServiceDescription");

        [Usage("dc, display")]
        [XmlElement]
        public int ServiceId
        {
            // A missing or non-numeric ServiceId entry yields 0 rather than an exception.
            get
            {
                int serviceId;
                if (!int.TryParse(AdditionalProperties.GetValueOrDefault("ServiceId"), out serviceId))
                {
                    return 0;
                }
                return serviceId;
            }
        }

        /// <summary>
        /// Reads the entry under the key spelled Filename, not FileName.
        /// </summary>
        [Usage("dc, display")]
        public string FileName => AdditionalProperties.GetValueOrDefault("Filename");

        [Usage("dc, display")]
        [XmlElement]
        public DateTime CreateDate
        {
            get
            {
                // A missing entry parses the fallback string to DateTime.MinValue. A present entry
                // not in two-digit day, two-digit month, four-digit year form makes ParseExact
                // throw FormatException on every read.
                return DateTime.ParseExact(AdditionalProperties.GetValueOrDefault("CreateDate") ?? "01.01.0001", "dd.MM.yyyy", CultureInfo.InvariantCulture);
            }
        }

        /// <summary>
        /// Compares IfnsCode, TaxPayer, Sender, Period, Gfv, DocType and InfType, plus the property
        /// list as a set, so entry order does not matter. SenderInside, MriCode and ReportingPeriod
        /// play no part in equality.
        /// </summary>
        public bool Equals(IonDocument obj)
        {
            if (obj == null)
            {
                return false;
            }
            if (ReferenceEquals(this, obj))
            {
                return true;
            }
            return Equals(obj.IfnsCode, IfnsCode) && Equals(obj.TaxPayer, TaxPayer) && Equals(obj.Sender, Sender) && Equals(obj.Period, Period) && Equals(obj.Gfv, Gfv) && Equals(obj.DocType, DocType) && Equals(obj.InfType, InfType) && obj.AdditionalProperties.SetEquals(AdditionalProperties);
        }

        /// <summary>
        /// Requires Sender to be set; after the parameterless constructor, Sender is null and both
        /// accessors throw NullReferenceException.
        /// </summary>
        public string SenderInn => Sender.Inn;
        public string SenderKpp => Sender.Kpp;

        [Usage("dc, display")]
        [XmlElement]
        public string IfnsCode { get; set; }

        [Usage("dc, server")]
        [XmlElement]
        public string InfType { get; set; }
        /// <summary>
        /// Fixed values for this document type, independent of any constructor argument.
        /// </summary>
        public string PrizVidDoc => "";
        public string KodNo => null;

        public DatePeriod ReportingPeriod { get; set; }

        [XmlElement]
        public int Gfv { get; set; }

        [Usage("dc")]
        [XmlArray]
        public List<PropEntry> AdditionalProperties { get; set; }


        #region equality members

        /// <summary>
        /// The exact type check means an instance of a derived type is never equal to an
        /// IonDocument here.
        /// </summary>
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
            if (obj.GetType() != typeof(IonDocument))
            {
                return false;
            }
            return Equals((IonDocument)obj);
        }

        /// <summary>
        /// Mixes the same scalar fields Equals compares, multiplying by 397 and XORing in each next
        /// field. Unchecked lets overflow wrap instead of throwing.
        /// </summary>
        public override int GetHashCode()
        {
            unchecked
            {
                // The property list is left out of the hash because Equals compares it by set
                // contents.
                return (((((((IfnsCode != null ? IfnsCode.GetHashCode() : 0) * 397 ^ (TaxPayer != null ? TaxPayer.GetHashCode() : 0)) * 397 ^ (Sender != null ? Sender.GetHashCode() : 0)) * 397 ^ (Period != null ? Period.GetHashCode() : 0)) * 397 ^ Gfv.GetHashCode()) * 397 ^ DocType.GetHashCode()) * 397 ^ (InfType != null ? InfType.GetHashCode() : 0));
            }
        }
        #endregion
    }


    /// <summary>
    /// Field-backed variant whose values are all passed explicitly. It has no SenderInside, and its
    /// property list only gains entries if a caller adds to the returned list.
    /// </summary>
    [Serializable]
    public class IonDocumentOld : IEquatable<IonDocumentOld>, IFnsDocument
    {
        private DateTime createDate;
        private Guid fileId;
        private string ifnsCode;
        private DatePeriod period;
        private string responseFormat;
        private TaxPayer sender;
        private string serviceDescription;
        private int serviceId;
        private TaxPayer taxPayer;

        /// <summary>
        /// Stores every argument as given. Gfv is set to the IdHelperCore id built from the
        /// constant arguments, and InfType is looked up from it through the provider's current
        /// snapshot. MriCode has no setter call anywhere in the class, so it stays null.
        /// </summary>
        public IonDocumentOld(Kontur.FormsClassification.Core.IClassificationProvider classificationProvider,
                              int serviceId,
                              string serviceDescription,
                              DatePeriod period,
                              string ifnsCode,
                              TaxPayer taxPayer,
                              TaxPayer sender,
                              string responseFormat,
                              Guid fileId,
                              DateTime createDate)
        {
            this.serviceId = serviceId;
            this.responseFormat = responseFormat;
            this.sender = sender;
            this.taxPayer = taxPayer;
            this.ifnsCode = ifnsCode;
            this.period = period;
            this.serviceDescription = serviceDescription;
            this.fileId = fileId;
            this.createDate = createDate;
            Gfv = Kontur.FormsClassification.Tools.IdHelperCore.GetId(6, 2, 2);
            InfType = classificationProvider.Snapshot.ClassificationTrash.GetTypeInf(Gfv);
            AdditionalProperties = new List<PropEntry>();
        }

        [Obsolete("serialization")]
        public IonDocumentOld()
        {
        }

        [Usage("dc, display")]
        [XmlElement]
        public TaxPayer Sender
        {
            get { return sender; }
            set { sender = value; }
        }

        [Usage("dc, display")]
        [XmlElement]
        public TaxPayer TaxPayer
        {
            get { return taxPayer; }
            set { taxPayer = value; }
        }

        [Usage("dc, display")]
        [XmlElement]
        public string ResponseFormat
        {
            get { return responseFormat; }
            set { responseFormat = value; }
        }

        [Usage("dc, display")]
        [XmlElement]
        public string IfnsCode
        {
            get { return ifnsCode; }
            set { ifnsCode = value; }
        }

        [Usage("dc, display")]
        [XmlElement]
        public DatePeriod Period
        {
            get { return period; }
            set { period = value; }
        }

        [Usage("dc, display")]
        [XmlElement]
        public string ServiceDescription
        {
            get { return serviceDescription; }
            set { serviceDescription = value; }
        }

        [Usage("dc, display")]
        [XmlElement]
        public int ServiceId
        {
            get { return serviceId; }
            set { serviceId = value; }
        }

        [Usage("dc, display")]
        public Guid FileId
        {
            get { return fileId; }
            set { fileId = value; }
        }

        [Usage("dc, display")]
        [XmlElement]
        public DateTime CreateDate
        {
            get { return createDate; }
            set { createDate = value; }
        }

        /// <summary>
        /// Covers every stored field plus Gfv, DocType and the property list as a set. InfType and
        /// MriCode are not compared.
        /// </summary>
        public bool Equals(IonDocumentOld obj)
        {
            if (obj == null)
            {
                return false;
            }
            if (ReferenceEquals(this, obj))
            {
                return true;
            }
            return obj.createDate.Equals(createDate) && obj.fileId.Equals(fileId) && Equals(obj.ifnsCode, ifnsCode) && Equals(obj.TaxPayer, taxPayer) && Equals(obj.Sender, sender) && Equals(obj.period, period) && Equals(obj.responseFormat, responseFormat) && Equals(obj.serviceDescription, serviceDescription) && obj.serviceId == serviceId && Equals(obj.Gfv, Gfv) && Equals(obj.DocType, DocType) && obj.AdditionalProperties.SetEquals(AdditionalProperties);
        }

        public string SenderInn => Sender.Inn;
        public string SenderKpp => Sender.Kpp;

        public string MriCode { get; private set; }

        public int Gfv { get; private set; }
        /// <summary>
        /// A constant, so DocType is Fns for every instance, including ones built by the
        /// serializer.
        /// </summary>
        public DocumentType DocType => DocumentType.Fns;
        public string InfType { get; private set; }
        public string PrizVidDoc => "";
        public string KodNo => null;
        /// <summary>
        /// Shares the period field with Period, so setting either one changes both.
        /// </summary>
        public DatePeriod ReportingPeriod
        {
            get { return period; }
            set { period = value; }
        }

        public List<PropEntry> AdditionalProperties { get; private set; }


        #region equality members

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
            if (obj.GetType() != typeof(IonDocumentOld))
            {
                return false;
            }
            return Equals((IonDocumentOld)obj);
        }

        public override int GetHashCode()
        {
            unchecked
            {
                // Null reference fields hash as 0; the property list is left out because Equals
                // compares it by set contents.
                int result = createDate.GetHashCode();
                // Each step multiplies the running value by 397 and XORs in the next field, in the
                // same order Equals checks them.
                result = (result * 397) ^ fileId.GetHashCode();
                result = (result * 397) ^ (ifnsCode != null ? ifnsCode.GetHashCode() : 0);
                result = (result * 397) ^ (taxPayer != null ? taxPayer.GetHashCode() : 0);
                result = (result * 397) ^ (sender != null ? sender.GetHashCode() : 0);
                result = (result * 397) ^ (period != null ? period.GetHashCode() : 0);
                result = (result * 397) ^ (responseFormat != null ? responseFormat.GetHashCode() : 0);
                result = (result * 397) ^ (serviceDescription != null ? serviceDescription.GetHashCode() : 0);
                result = (result * 397) ^ serviceId;
                result = (result * 397) ^ Gfv.GetHashCode();
                result = (result * 397) ^ DocType.GetHashCode();
                return result;
            }
        }
        #endregion
    }
}
