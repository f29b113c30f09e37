// TelnoVik.LIT.KELite.Core.Docflows.Models: a docflow as the KELite API lists and gives it (part 098): its transactions
// with their documents, and the names the API gives the kinds of docflow.
using System;
using System.Collections.Generic;
using System.Linq;
using Kontur.KELite.Api.Client;
using Kontur.KELite.Api.Client.V1.Docflows;
using Kontur.KELite.Api.Client.V1.Docflows.POCOs;
using TelnoVik.LIT.KELite.Core.Data.DocumentCirculations;

namespace TelnoVik.LIT.KELite.Core.Docflows.Models
{
    /// <summary>A docflow of the service.</summary>
    public class KELiteDocflow
    {
        public KELiteDocflow(DocflowDTO docflow, DCType dcType)
        {
            if (docflow == null) throw new ArgumentNullException(nameof(docflow));
            Id = docflow.Id;
            OrganizationId = docflow.OrganizationId;
            DocflowType = docflow.Type;
            DCType = dcType;
            SendDateTime = docflow.SendDateTime;
            LastChangeDateTimeUTC = docflow.LastChangeDateTimeUTC;
            Timestamp = docflow.Timestamp;
            Gfvs = docflow.Description?.GFVs ?? new int[0];
            Transactions = (docflow.Transactions ?? new TransactionDTO[0]).Select(transaction => new KELiteTransaction(transaction)).ToList();
        }

        /// <summary>The docflow's id on the service.</summary>
        public Guid Id { get; }
        /// <summary>The organization's id on the service.</summary>
        public Guid OrganizationId { get; }
        /// <summary>The kind of docflow as the API names it.</summary>
        public string DocflowType { get; }
        public DCType DCType { get; }
        public DateTime SendDateTime { get; }
        public DateTime LastChangeDateTimeUTC { get; }
        /// <summary>The docflow's place in the account's list (the package mark after it).</summary>
        public string Timestamp { get; }
        /// <summary>The form versions of its reports.</summary>
        public int[] Gfvs { get; }
        /// <summary>The transactions with their replies, in the order they were made.</summary>
        public IList<KELiteTransaction> Transactions { get; }

        /// <summary>Every transaction, replies included, the earliest first.</summary>
        public IEnumerable<KELiteTransaction> AllTransactions() =>
            Transactions.SelectMany(transaction => transaction.WithReplies()).OrderBy(transaction => transaction.CreationDate ?? DateTime.MinValue);

        public IDocflowKey GetKey(IAccountKey accountKey) => new DocflowKey(accountKey, OrganizationId, new DocflowType(DocflowType), Id);

        public override string ToString() => DocflowType + " " + Id;
    }

    /// <summary>A transaction of a docflow: the documents one side sent at once.</summary>
    public class KELiteTransaction
    {
        public KELiteTransaction(TransactionDTO transaction)
        {
            if (transaction == null) throw new ArgumentNullException(nameof(transaction));
            Id = transaction.Id;
            Type = transaction.Type;
            CreationDate = transaction.CreationDate;
            Documents = transaction.Documents ?? new DocumentDTO[0];
            Reply = transaction.Reply == null ? null : new KELiteTransaction(transaction.Reply);
        }

        public Guid Id { get; }
        /// <summary>The transaction's type (its URN).</summary>
        public string Type { get; }
        public DateTime? CreationDate { get; }
        public DocumentDTO[] Documents { get; }
        /// <summary>The transaction that answered it; null while there is none.</summary>
        public KELiteTransaction Reply { get; }

        public IEnumerable<KELiteTransaction> WithReplies()
        {
            for (var transaction = this; transaction != null; transaction = transaction.Reply)
                yield return transaction;
        }
    }

    public class DocflowKey : IDocflowKey
    {
        public DocflowKey(IAccountKey accountKey, Guid organizationId, DocflowType docflowType, Guid docflowId)
        {
            AccountKey = accountKey ?? throw new ArgumentNullException(nameof(accountKey));
            DocflowType = docflowType ?? throw new ArgumentNullException(nameof(docflowType));
            OrganizationId = organizationId;
            DocflowId = docflowId;
        }

        public IAccountKey AccountKey { get; }
        public Guid OrganizationId { get; }
        public DocflowType DocflowType { get; }
        public Guid DocflowId { get; }
    }

    /// <summary>The names the KELite API gives the kinds of docflow it lists.</summary>
    public static class KELiteDocflowTypes
    {
        private static readonly Dictionary<DCType, string> names = new Dictionary<DCType, string>
            {
                {DCType.Fns, "fns534-report"},
                {DCType.FnsIon, "fns534-ion"},
                {DCType.Fns534Submission, "fns534-submission"},
                {DCType.Fss, "fss-report"},
                {DCType.Stat, "stat-report"},
                {DCType.Pfr, "pfr-report"},
                {DCType.Sfr, "sfr-report"},
                {DCType.Letter, "letter"}
            };

        /// <summary>The name of the kind; null when the API lists no docflows of it.</summary>
        public static string Find(DCType dcType) => names.TryGetValue(dcType, out var name) ? name : null;

        /// <summary>The kind of the name (with the "urn:docflow:" prefix or without); null for a name of none.</summary>
        public static DCType? FindDCType(string docflowType)
        {
            if (string.IsNullOrEmpty(docflowType))
                return null;
            var name = docflowType.StartsWith(UrnPrefix, StringComparison.OrdinalIgnoreCase) ? docflowType.Substring(UrnPrefix.Length) : docflowType;
            foreach (var pair in names)
                if (string.Equals(pair.Value, name, StringComparison.OrdinalIgnoreCase))
                    return pair.Key;
            return null;
        }

        private const string UrnPrefix = "urn:docflow:";
    }
}
