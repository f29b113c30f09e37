/*
 * XML models of organization statistics codes. Each organization element holds id, okpo and togs
 * elements, and the organizations root wraps a list of them.
 */
using System.Xml.Serialization;

namespace KE.API.AbonentsService.OrganizationStatInfo
{
    [XmlRoot("organization")]
    public class OrganizationStatInfo
    {
        /// <summary>
        /// XmlSerializer needs a parameterless constructor to create instances while reading.
        /// </summary>
        public OrganizationStatInfo()
        {
        }

        public OrganizationStatInfo(string id, string okpo, string togs)
        {
            Id = id;
            Okpo = okpo;
            Togs = togs;
        }

        [XmlElement("id")]
        public string Id { get; set; }

        [XmlElement("okpo")]
        public string Okpo { get; set; }

        [XmlElement("togs")]
        public string Togs { get; set; }
    }

    [XmlRoot("organizations")]
    public class OrganizationStatInfoCollection
    {
        public OrganizationStatInfoCollection()
        {
        }

        /// <summary>
        /// Stores the array as given, without copying it.
        /// </summary>
        public OrganizationStatInfoCollection(OrganizationStatInfo[] organizationInfos)
        {
            OrganizationInfos = organizationInfos;
        }

        [XmlElement("organization")]
        public OrganizationStatInfo[] OrganizationInfos { get; set; }
    }
}
