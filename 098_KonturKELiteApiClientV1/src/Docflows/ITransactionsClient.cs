namespace Kontur.KELite.Api.Client.V1.Docflows
{
    using System;
    using POCOs;

    /// <summary>
    /// What TransactionsClient does, as its callers use it.
    /// </summary>
    public interface ITransactionsClient
    {
        void PatchTransaction(IDocflowKey docflowKey, TransactionDTO transaction);
    }
}
