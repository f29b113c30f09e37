// Request types of the billing accounts clients that no part holds; written from the clients' calls.
using System;
using System.Collections.Generic;
using System.Linq;

namespace Portal.DataModel.BillingAccounts.Requests
{
    /// <summary>
    /// Who writes which scope of which account.
    /// </summary>
    public class PatchRequestParameters
    {
        public PatchRequestParameters(Guid accountId, string scope, string writtenBy)
        {
            AccountId = accountId;
            Scope = scope;
            WrittenBy = writtenBy;
        }

        public Guid AccountId { get; }

        public string Scope { get; }

        public string WrittenBy { get; }
    }
}

namespace Portal.BillingAccounts
{
    public class BillingAccountsEventRequest
    {
        public string Scope { get; set; }

        public long? Offset { get; set; }

        public int? Take { get; set; }

        public bool? ReadFromEnd { get; set; }
    }

    /// <summary>
    /// Requisites to set on an account.
    /// </summary>
    public class PatchAccountContent
    {
        public PatchAccountContent(Dictionary<string, string> updates)
        {
            Updates = updates ?? throw new ArgumentNullException(nameof(updates));
        }

        public Dictionary<string, string> Updates { get; }
    }

    public class PatchAccountRequest
    {
        public PatchAccountRequest(PatchAccountContent content, PropsPolicyType[] skipValidationPolicies = null)
        {
            Content = content ?? throw new ArgumentNullException(nameof(content));
            SkipValidationPolicies = skipValidationPolicies;
        }

        public PatchAccountContent Content { get; }

        public PropsPolicyType[] SkipValidationPolicies { get; }
    }

    /// <summary>
    /// Fields to write and fields to remove.
    /// </summary>
    public class PatchContent
    {
        public PatchContent(Dictionary<string, string> updates, IList<string> deletes = null)
        {
            Updates = updates ?? new Dictionary<string, string>();
            Deletes = deletes ?? new List<string>();
        }

        public Dictionary<string, string> Updates { get; }

        public IList<string> Deletes { get; }
    }

    /// <summary>
    /// Builds the change from an account's current fields to the wanted ones: a field is written when its
    /// value differs, and removed when the wanted value is empty and the account has it.
    /// </summary>
    internal static class PatchBuilder
    {
        public static PatchContent Build(Dictionary<string, string> account, Dictionary<string, string> updates)
        {
            var changed = updates.Where(u => !string.IsNullOrEmpty(u.Value) && (!account.TryGetValue(u.Key, out var current) || current != u.Value))
                .ToDictionary(u => u.Key, u => u.Value);
            var deleted = updates.Where(u => string.IsNullOrEmpty(u.Value) && account.ContainsKey(u.Key)).Select(u => u.Key).ToList();
            return new PatchContent(changed, deleted);
        }
    }

    public class PatchRequest
    {
        public PatchRequest(Guid accountId, PatchContent body, PropsPolicyType[] skipValidationPolicies = null)
        {
            AccountId = accountId;
            Body = body;
            SkipValidationPolicies = skipValidationPolicies;
        }

        public Guid AccountId { get; }

        public PatchContent Body { get; }

        public PropsPolicyType[] SkipValidationPolicies { get; }
    }

    /// <summary>
    /// The body of a write: the change and the validation policies to skip.
    /// </summary>
    public class SerializableWriteParameters
    {
        public SerializableWriteParameters(PatchContent body)
        {
            Updates = body.Updates;
            Deletes = body.Deletes;
        }

        public Dictionary<string, string> Updates { get; }

        public IList<string> Deletes { get; }

        public PropsPolicyType[] SkipValidationPolicies { get; set; }
    }

    /// <summary>
    /// The body of an account creation.
    /// </summary>
    public class CreateRequest
    {
        public CreateRequest(Dictionary<string, string> requisites, PropsPolicyType[] skipValidationPolicies)
        {
            Requisites = requisites;
            SkipValidationPolicies = skipValidationPolicies;
        }

        public Dictionary<string, string> Requisites { get; }

        public PropsPolicyType[] SkipValidationPolicies { get; }
    }

    /// <summary>
    /// Accounts found by a batch read.
    /// </summary>
    public class BatchGetResponse
    {
        public IList<Account> Items { get; set; }
    }

    /// <summary>
    /// Validation policies of account fields that a write may skip.
    /// </summary>
    public enum PropsPolicyType
    {
    }
}

namespace Portal.Common
{
    public class NewsRequestBase
    {
        public long? Offset { get; set; }

        public int? MaxCount { get; set; }

        public bool? ReadFromEnd { get; set; }
    }

    public class NewsRequest : NewsRequestBase
    {
        public string Scope { get; set; }
    }
}
