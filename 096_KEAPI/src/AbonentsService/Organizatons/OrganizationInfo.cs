/*
 * Models an organization for both XML and JSON. The models nest as follows: OrganizationInfo holds
 * ids and Details, Details holds tax identifiers, names, statistics and pension-fund requisites,
 * and certificates.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Xml.Serialization;
using Newtonsoft.Json;
using TelnoVik.LIT.Cryptography;
using TelnoVik.LIT.KELite.Tools;

namespace KE.API.AbonentsService.Organizatons
{
    /// <summary>
    /// JSON-only pair of a certificate's thumbprint and its encoded content.
    /// </summary>
    public class OrganizationCertificate
    {
        [JsonProperty("thumbprint")]
        public string Thumbprint { get; set; }

        [JsonProperty("content-data")]
        public string ContentData { get; set; }
    }

    [XmlRoot(ElementName = "details")]
    public class OrganizationDetailsInfo
    {
        [JsonProperty("inn")]
        [XmlElement("inn")]
        public string Inn { get; set; }

        [JsonProperty("kpp")]
        [XmlElement("kpp")]
        public string Kpp { get; set; }

        [JsonProperty("inn-kpp-innfl")]
        [XmlElement("innKppInnFl")]
        public string InnKppInnFl { get; set; }

        [JsonProperty("full-name")]
        [XmlElement("fullName")]
        public string FullName { get; set; }

        [JsonProperty("display-name")]
        [XmlElement("displayName")]
        public string DisplayName { get; set; }

        [JsonProperty("stat-requisites")]
        [XmlElement("OrganizationStatRequisites")]
        public OrganizationStatRequisites OrganizationStatRequisites { get; set; }

        [JsonProperty("pfr-requisites")]
        [XmlElement("OrganizationPfrRequisites")]
        public OrganizationPfrRequisites OrganizationPfrRequisites { get; set; }

        /// <summary>
        /// This has no Xml attribute, so XmlSerializer uses the default element name
        /// OrganizationCertificates.
        /// </summary>
        [JsonProperty("organization-certificates")]
        public List<OrganizationCertificate> OrganizationCertificates { get; set; }

        /// <summary>
        /// This has no Xml attribute either, so in XML it appears as an IsMainOrg element. In JSON
        /// it defaults to false when absent.
        /// </summary>
        [JsonProperty("is-main-org")]
        public bool IsMainOrg { get; set; }
    }

    /// <summary>
    /// Serializer for OrganizationInfo documents. It sets UTF-8 encoding after the base is built
    /// with a null argument.
    /// </summary>
    internal class OrganizationInfoSerializer : DocumentSerializer<OrganizationInfo>
    {
        public OrganizationInfoSerializer()
            : base(null)
        {
            Encoding = Encoding.UTF8;
        }
    }

    [XmlRoot("organization")]
    public class OrganizationInfo
    {
        public OrganizationInfo()
        {
        }

        /// <summary>
        /// Stores orgId as a string in Guid's default hyphenated lowercase form. It fills only four
        /// of the detail fields, so display name, requisites, certificates, Abonent and User stay
        /// null.
        /// </summary>
        public OrganizationInfo(Guid orgId, string innKppInnFl,
                                string inn, string kpp,
                                string fullName,
                                Certificate signCertificate = null,
                                string registrationSource = null)
        {
            Id = orgId.ToString();
            RegistrationSource = registrationSource;
            Details = new OrganizationDetailsInfo
                {
                    InnKppInnFl = innKppInnFl,
                    Inn = inn,
                    Kpp = kpp,
                    FullName = fullName
                };
            SignCertificate = signCertificate;
        }

        [JsonProperty("id")]
        [XmlElement("id")]
        public string Id { get; set; }

        [JsonProperty("abonent-id")]
        [XmlElement("abonent")]
        public IdInfo Abonent { get; set; }

        [JsonProperty("user-id")]
        [XmlElement("user")]
        public IdInfo User { get; set; }

        [JsonProperty("details")]
        [XmlElement("details")]
        public OrganizationDetailsInfo Details { get; set; }

        [JsonProperty("registration-source")]
        [XmlElement("registrationSource")]
        public string RegistrationSource { get; set; }

        /// <summary>
        /// Excluded from XML, so an XML round trip always loses the signing certificate.
        /// </summary>
        [XmlIgnore]
        public Certificate SignCertificate { get; set; }
    }

    [XmlRoot("organizations")]
    public class OrganizationInfoCollection
    {
        [XmlElement("organization")]
        public List<OrganizationInfo> Organizations { get; set; }
    }

    /// <summary>
    /// Pension-fund requisites: agreement data, plus a flag and a reason telling whether
    /// registration is still needed.
    /// </summary>
    [Serializable]
    public class OrganizationPfrRequisites
    {
        [JsonProperty("data-from-agreement")]
        [XmlElement(ElementName = "DataFromAgreement")]
        public DataFromAgreement DataFromAgreement { get; set; }

        [JsonProperty("need-registration")]
        [XmlElement("NeedsRegistration")]
        public bool NeedsRegistration { get; set; }

        [JsonProperty("why-needs-registration")]
        [XmlElement("WhyNeedsRegistration")]
        public string WhyNeedsRegistration { get; set; }
    }

    [Serializable]
    public class DataFromAgreement
    {
        [JsonProperty("registration-number")]
        [XmlElement(ElementName = "RegNumber")]
        public string RegNumber { get; set; }

        /// <summary>
        /// XmlArrayItem without XmlArray keeps the default wrapper element RegNumbers, with one
        /// RegNumber child per entry. The single RegNumber property above is serialized as a
        /// separate element.
        /// </summary>
        [JsonProperty("registration-numbers")]
        [XmlArrayItem(ElementName = "RegNumber")]
        public List<string> RegNumbers { get; set; }

        [JsonProperty("agreement-number")]
        [XmlElement(ElementName = "AgreementNumber")]
        public string AgreementNumber { get; set; }

        /// <summary>
        /// DateTime is not nullable, so this element is always written, as DateTime.MinValue when
        /// it was never set.
        /// </summary>
        [JsonProperty("agreement-date")]
        [XmlElement(ElementName = "AgreementDate")]
        public DateTime AgreementDate { get; set; }

        [JsonProperty("upfr-code")]
        [XmlElement(ElementName = "UpfrCode")]
        public string UpfrCode { get; set; }

        /// <summary>
        /// Certificate bytes are written as base64 text inside the element.
        /// </summary>
        [JsonProperty("chief-certificate")]
        [XmlElement(ElementName = "ChiefCertificate", DataType = "base64Binary")]
        public byte[] ChiefCertificate { get; set; }

        [JsonProperty("bookkeeper-certificate")]
        [XmlElement(ElementName = "BookkeeperCertificate", DataType = "base64Binary")]
        public byte[] BookkeeperCertificate { get; set; }
    }

    /// <summary>
    /// Statistics codes for an organization, under the Okpo and Togs XML elements.
    /// </summary>
    [Serializable]
    public class OrganizationStatRequisites
    {
        [JsonProperty("okpo")]
        [XmlElement(ElementName = "Okpo")]
        public string Okpo { get; set; }

        [JsonProperty("togs")]
        [XmlElement(ElementName = "Togs")]
        public string Togs { get; set; }
    }
}
