/*
 * Service description read from a "links" XML root. It gives the link relation names and URI
 * template placeholders for the V1 stat-report service.
 */
namespace KE.API.TransportObjects.ServiceDescriptionsV1
{
    using System;
    using System.Xml.Serialization;
    using KE.API.Tools.Http.Xml;

    [Serializable]
    [XmlRoot("links")]
    public class ExternApiV1StatReportServiceDescription : XmlServiceDescription
    {
        #region LinkRelations

        /// <summary>
        /// Uses new to hide the inherited LinkRelations, so these names are visible only through
        /// this type's nested class.
        /// </summary>
        public new class LinkRelations : Tools.Http.LinkRelations
        {
            public const string Docflows = "docflows";
            public const string DocflowTemplate = "docflow";
            public const string TransactionsTemplate = "transactions";
            public const string TransactionTemplate = "transaction";
            public const string DocumentTemplate = "document";
            public const string SignatureTemplate = "signature";
        }

        #endregion

        /// <summary>
        /// The placeholders keep their braces, as they appear in link templates. For example,
        /// "{docflow-key}" in the docflow template is replaced with an actual key.
        /// </summary>
        public const string TemplateDocflowKey = "{docflow-key}";
        public const string TemplateTransactionId = "{transaction-id}";
        public const string TemplateDocumentId = "{document-id}";
        public const string TemplateSignatureId = "{signature-id}";
    }
}
