using System;
using Kontur.KELite.Api.Client.V1.Docflows.POCOs;

namespace Kontur.KELite.Api.Client.V1.Docflows
{
    /// <summary>
    /// A docflow of an account: the account, the organization, the docflow's type and id.
    /// </summary>
    public interface IDocflowKey
    {
        IAccountKey AccountKey { get; }
        Guid OrganizationId { get; }
        DocflowType DocflowType { get; }
        Guid DocflowId { get; }
    }
}
