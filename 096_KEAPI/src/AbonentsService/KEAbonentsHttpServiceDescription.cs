/*
 * XML service description with root collections. Its LinkRelations adds the users and admin_certs
 * relation names to the inherited set. The class is marked obsolete.
 */
using System;
using System.Xml.Serialization;
using KE.API.Tools.Http.Xml;

namespace KE.API.AbonentsService
{
    [XmlRoot("collections")]
    [Obsolete("Выпилить после задач https://tracker.example/issue/KELite-7002 и https://tracker.example/issue/KELite-6616")]
    public class KEAbonentsHttpServiceDescription : XmlServiceDescription
    {
        public class LinkRelations : Tools.Http.LinkRelations
        {
            public const string Users = "users";
            public const string AdminCertificates = "admin_certs";
        }
    }
}
