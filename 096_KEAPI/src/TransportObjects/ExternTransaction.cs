using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;
using KE.API.Tools.Http.Xml;

namespace KE.API.TransportObjects
{
    /// <summary>
    /// Транзакция документооборота API v1 (XML).
    /// </summary>
    [Serializable]
    [XmlRoot("transaction")]
    public class ExternTransaction : IExternAuoProvider
    {
        /// <summary>
        /// Elements of a transaction. Documents sit in a &lt;documents&gt; wrapper, while links
        /// repeat directly under &lt;transaction&gt;.
        /// </summary>
        [XmlElement("id")]
        public ExternUuid Id { get; set; }

        [XmlElement("type")]
        public string Type { get; set; }

        [XmlElement("abonent")]
        public ExternUuidInAttribute Abonent { get; set; }

        [XmlElement("user")]
        public ExternUuidInAttribute User { get; set; }

        [XmlElement("organization")]
        public ExternUuidInAttribute Organization { get; set; }

        [XmlElement("date")]
        public DateTime Date { get; set; }

        [XmlElement("docflow")]
        public ExternUuidInAttribute Docflow { get; set; }

        /// <summary>
        /// No initializer, so this is null unless set or read from XML.
        /// </summary>
        [XmlArray("documents")]
        [XmlArrayItem("document")]
        public List<ExternDocument> Documents { get; set; }

        /// <summary>
        /// XmlElement on a list writes each link as its own &lt;link&gt; element, with no wrapper.
        /// </summary>
        [XmlElement("link")]
        public List<Link> Links { get; set; }
    }

    /// <summary>
    /// Сведения о транзакции: её идентификатор, тип и ссылки (в ответе на создание и в документообороте).
    /// </summary>
    [Serializable]
    [XmlRoot("transaction")]
    public class ExternTransactionInfo
    {
        /// <summary>
        /// This uses the same root name as ExternTransaction; which class the XML is read into is
        /// the caller's choice.
        /// </summary>
        [XmlElement("id")]
        public ExternUuid Id { get; set; }

        [XmlElement("type")]
        public string Type { get; set; }

        [XmlElement("link")]
        public List<Link> Links { get; set; }

        /// <summary>
        /// Returns null when Links is null or no link carries the self relation.
        /// </summary>
        public Link FindSelfLink() => Links?.FirstOrDefault(l => l.Relation == Tools.Http.LinkRelations.Self);
    }

    [Serializable]
    [XmlRoot("document")]
    public class ExternDocument
    {
        [XmlElement("id")]
        public ExternUuid Id { get; set; }

        [XmlElement("type")]
        public string Type { get; set; }

        [XmlElement("filename")]
        public string Filename { get; set; }

        [XmlElement("content")]
        public ExternDocumentContent Content { get; set; }

        /// <summary>
        /// Starts as an empty list, so code can add signatures without a null check.
        /// </summary>
        [XmlArray("signatures")]
        [XmlArrayItem("signature")]
        public List<ExternSignature> Signatures { get; set; } = new List<ExternSignature>();
    }

    [Serializable]
    public class ExternDocumentContent : ExternContent
    {
        [XmlElement("link")]
        public Link Link { get; set; }

        [XmlElement("contentType")]
        public string ContentType { get; set; }

        [XmlElement("compression")]
        public ExternCompressionEnum Compression { get; set; }

        [XmlElement("encryption")]
        public ExternEncryptionEnum Encryption { get; set; }
    }

    [Serializable]
    public class ExternSignature : ExternContent
    {
        [XmlElement("id")]
        public ExternUuid Id { get; set; }

        /// <summary>Written only when set (SignerTypeSpecified); a signature without it names no signer.</summary>
        [XmlElement("signerType")]
        public ExternSignerEnum SignerType
        {
            get => signerType;
            set
            {
                signerType = value;
                // Any assignment marks the value as specified, including the default value and
                // assignments made by XmlSerializer while reading.
                SignerTypeSpecified = true;
            }
        }

        /// <summary>
        /// XmlSerializer looks for this {Name}Specified flag by name to decide whether to write
        /// signerType. XmlIgnore keeps the flag itself off the wire.
        /// </summary>
        [XmlIgnore]
        public bool SignerTypeSpecified { get; set; }

        private ExternSignerEnum signerType;

        [XmlElement("link")]
        public Link Link { get; set; }
    }

    /// <summary>
    /// Блок новостей портала; следующий блок доступен по ссылке "next-part".
    /// </summary>
    [Serializable]
    [XmlRoot("news")]
    public class ExternNews
    {
        /// <summary>
        /// Compared ordinally and case-sensitively in FindNextPartLink.
        /// </summary>
        public const string NextPartRelation = "next-part";

        /// <summary>
        /// Each &lt;item&gt; repeats directly under &lt;news&gt;. The empty initial list means a
        /// block without items reads as empty rather than null.
        /// </summary>
        [XmlElement("item")]
        public List<ExternNewsItem> Items { get; set; } = new List<ExternNewsItem>();

        [XmlElement("link")]
        public List<Link> Links { get; set; }

        /// <summary>
        /// Returns null when Links is null or holds no next-part link.
        /// </summary>
        public Link FindNextPartLink() => Links?.FirstOrDefault(l => l.Relation == NextPartRelation);
    }

    /// <summary>
    /// Новость: документооборот, у которого изменилось состояние, и время последнего перехода.
    /// </summary>
    [Serializable]
    public class ExternNewsItem
    {
        [XmlElement("docflow")]
        public ExternDocFlowInfo Docflow { get; set; }

        [XmlElement("transaction")]
        public ExternTransactionInfo Transaction { get; set; }

        [XmlElement("date")]
        public DateTime Date { get; set; }
    }
}
