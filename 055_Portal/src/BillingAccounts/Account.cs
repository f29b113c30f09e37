using System;
using System.Collections.Generic;
using Portal.Common;

namespace Portal.BillingAccounts
{
    /// <summary>
    /// A billing account: its id and its requisites by name.
    /// </summary>
    public class Account
    {
        public Account()
        {
        }

        public Account(Guid id, Dictionary<string, string> requisites)
        {
            Id = id;
            Requisites = requisites;
        }

        public Guid Id { get; set; }

        public Dictionary<string, string> Requisites { get; set; }
    }

    /// <summary>
    /// An account as the old API sends it: a list of id/value fields.
    /// </summary>
    public class AccountResponse : List<Field>
    {
    }

    /// <summary>
    /// A change of one billing account in the events feed.
    /// </summary>
    public class BillingAccountsEvent : EventBase
    {
        public Guid AccountId { get; set; }
    }

    /// <summary>
    /// A page of an account search: Page counts pages of Size items (20 when Size is not set).
    /// </summary>
    public class SearchRequest
    {
        public int? Page { get; set; }

        public int? Size { get; set; }

        public Kontur.Rest.Filter.IFilter Filter { get; set; }
    }
}
