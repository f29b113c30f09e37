/*
 * JSON record that ties an abonent, a user and an organization to one certificate, together with a
 * collection that holds such records under items.
 */
using System;
using System.Collections.Generic;
using System.Security.Cryptography.X509Certificates;
using System.Xml.Serialization;
using KE.API.Tools;
using KE.API.Tools.Http.Xml;
using Newtonsoft.Json;

namespace KE.API.AbonentsService.CertificateInfo
{
    internal class OrganizationCertificateInfo
    {
        /// <summary>
        /// Lets a JSON deserializer create the object and then fill in its properties.
        /// </summary>
        public OrganizationCertificateInfo()
        {
        }

        /// <summary>
        /// Copies the three ids from auo. Takes the thumbprint from GetCertHashString, which is the
        /// hex SHA-1 hash. Takes the content as the raw certificate bytes encoded in base64. A null
        /// auo or certificate throws NullReferenceException.
        /// </summary>
        public OrganizationCertificateInfo(AUO auo, X509Certificate certificate)
        {
            Abonent = auo.Abonent;
            User = auo.User;
            Organization = auo.Org;
            CertThumbprint = certificate.GetCertHashString();
            CertContentData = Convert.ToBase64String(certificate.GetRawCertData());
        }

        [JsonProperty(PropertyName = "abonent-id")]
        public Guid Abonent { get; set; }

        [JsonProperty(PropertyName = "user-id")]
        public Guid User { get; set; }

        [JsonProperty(PropertyName = "organization-id")]
        public Guid Organization { get; set; }

        [JsonProperty(PropertyName = "thumbprint")]
        public string CertThumbprint { get; set; }

        [JsonProperty(PropertyName = "content-data")]
        public string CertContentData { get; set; }
    }

    internal class OrganizationCertificateInfoCollection
    {
        [JsonProperty(PropertyName = "items")]
        public List<OrganizationCertificateInfo> Items { get; set; }
    }
}
