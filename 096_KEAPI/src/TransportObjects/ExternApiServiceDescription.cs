using System;
using System.Xml.Serialization;
using KE.API.Tools.Http.Xml;

namespace KE.API.TransportObjects
{
    /// <summary>
    /// Сервисная информация API
    /// </summary>
    [Serializable, XmlRoot("links")]
    public class ExternApiServiceDescription : XmlServiceDescription
    {
        /// <summary>
        /// Relation names for links in the root description. ExternApiService reads UploadStorage
        /// and APIv1 from this list.
        /// </summary>
        public class LinkRelations : Tools.Http.LinkRelations
        {
            /// <summary> Ссылка на сервис аутентификации. </summary>
            public const string Authenticate = "auth";

            /// <summary>
            /// Ссылка на сервис для загрузки контента (файлов).
            /// </summary>
            public const string UploadStorage = "uploads";

            /// <summary>
            /// Ссылка для загрузки API v1
            /// </summary>
            public const string APIv1 = "docflows-api-v1";

            /// <summary>
            /// Ссылка на контакты сервиса.
            /// </summary>
            public const string Contacts = "contacts";
        }
    }
}
