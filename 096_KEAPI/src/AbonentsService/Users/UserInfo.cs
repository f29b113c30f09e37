/*
 * XML model of a user: its id element, abonent and mainOrganization references as IdInfo, and link
 * elements. A users root wraps several of them. UserInfo is marked obsolete.
 */
using System;
using System.Xml.Serialization;
using KE.API.Tools;
using KE.API.Tools.Http.Xml;

namespace KE.API.AbonentsService.Users
{
    [XmlRoot("users")]
    public class UserInfosCollection
    {
        [XmlElement("user")]
        public UserInfo[] UserInfos { get; set; }
    }

    [Obsolete("Выпилить после задач https://tracker.example/issue/KELite-7002 и https://tracker.example/issue/KELite-6616")]
    public class UserInfo
    {
        [XmlElement("id")]
        public string Id { get; set; }

        [XmlElement("abonent")]
        public IdInfo AbonentId { get; set; }

        [XmlElement("mainOrganization")]
        public IdInfo MainOrganizationId { get; set; }

        /// <summary>
        /// Every link element in the user becomes one entry of this array.
        /// </summary>
        [XmlElement("link")]
        public Link[] Links { get; set; }

        /// <summary>
        /// Relation names that the link elements of a user can carry.
        /// </summary>
        public class LinkRelations
        {
            public const string Organization = "organization";
            public const string Organizations = "organizations";
            public const string OrganizationsStat = "organizationsStat";
            public const string Permissions = "permissions";
            public const string OrganizationsCertificates = "organizationsCertificates";
        }
    }
}
