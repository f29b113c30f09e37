namespace Kontur.KELite.Api.Client.V1.Docflows
{
    using System;
    using JetBrains.Annotations;
    using global::KELite.Common.Tools.Extensions;
    using POCOs;
    using Resta.UriTemplates;
    using ServiceDescriptions;

    /// <summary>
    /// What TransactionsClient does, as its callers use it.
    /// </summary>
    public interface ITransactionsClient
    {
        void PatchTransaction(IDocflowKey docflowKey, TransactionDTO transaction);
    }
}
