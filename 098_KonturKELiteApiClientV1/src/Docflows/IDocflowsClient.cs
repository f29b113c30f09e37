/*
 * Declares docflow listing for an account and docflow type, windowed either by UTC change dates or
 * by timestamp strings and paged by skip and take, plus fetching one docflow by its key.
 */
namespace Kontur.KELite.Api.Client.V1.Docflows
{
    using System;
    using POCOs;

    /// <summary>
    /// What DocflowsClient does, as its callers use it.
    /// </summary>
    public interface IDocflowsClient
    {
        DocflowsListDTO GetDocflowsList(IAccountKey accountKey, DocflowType docflowType, DateTime? lastChangeDateTimeUTCFrom, DateTime? lastChangeDateTimeUTCTo, long? skip, int? take);
        DocflowsListDTO GetDocflowsList(IAccountKey accountKey, DocflowType docflowType, string timestampFrom, string timestampTo, long? skip, int? take);
        DocflowDTO GetDocflow(IDocflowKey docflowKey);
    }
}
