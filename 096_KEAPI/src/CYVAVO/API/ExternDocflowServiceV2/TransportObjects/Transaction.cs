/*
 * Describes one docflow transaction with its ids, type, documents and links. It can also pick out
 * the links whose relation starts with "generate-" and look up a document by type.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
using KE.API.Tools.Http.Json;

namespace KE.API.ExternDocflowServiceV2.TransportObjects
{
    public class Transaction : IHasAuo, IHasLinks
    {
        public Guid Id { get; set; }
        public Guid DocflowId { get; set; }
        public string Type { get; set; }
        public Guid AbonentId { get; set; }
        public Guid UserId { get; set; }
        public Guid OrganizationId { get; set; }
        public DateTime? CreationDate { get; set; }
        public List<Document> Documents { get; set; }
        public bool? SaveOnly { get; set; }

        /// <summary>
        /// When this value is null the property is left out of the JSON entirely instead of being
        /// written as null.
        /// </summary>
        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public bool? DisableCertificateVerificationForSignatures { get; set; }

        public List<Link> Links { get; set; }

        /// <summary>
        /// Links must be set. Only links with a non-null relation starting with "generate-" are
        /// returned, in their original order.
        /// </summary>
        public List<Link> GetGenerateTransactionLinks()
        {
            return Links.Where(link => link.Rel != null && link.Rel.StartsWith("generate-")).ToList();
        }

        /// <summary>
        /// This is the throwing form of FindDocument. The exception message includes ToString, so
        /// it names the transaction type and ids.
        /// </summary>
        public Document GetDocument(string documentType)
        {
            var document = FindDocument(documentType);
            if (document == null)
                throw new ApplicationException($"Документ '{documentType}' не найден в транзакции. {this}");
            return document;
        }

        /// <summary>
        /// Matching ignores case under invariant rules, so "Report" and "REPORT" are the same type.
        /// With several matches the first in list order wins, and with none the result is null.
        /// </summary>
        public Document FindDocument(string documentType)
        {
            return Documents.FirstOrDefault(t => string.Equals(t.Type, documentType, StringComparison.InvariantCultureIgnoreCase));
        }

        public override string ToString()
        {
            return $"Тип транзакции: '{Type}', идентификатор: '{Id}', идентификатор ДО: '{DocflowId}'";
        }
    }
}
