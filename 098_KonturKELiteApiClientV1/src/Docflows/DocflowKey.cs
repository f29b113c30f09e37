using System;
using Kontur.KELite.Api.Client.Accounts;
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

    public class DocflowKey : IDocflowKey
    {
        public DocflowKey(IAccountKey accountKey, Guid organizationId, DocflowType docflowType, Guid docflowId)
        {
            AccountKey = accountKey ?? throw new ArgumentNullException(nameof(accountKey));
            OrganizationId = organizationId;
            DocflowType = docflowType ?? throw new ArgumentNullException(nameof(docflowType));
            DocflowId = docflowId;
        }

        public IAccountKey AccountKey { get; }
        public Guid OrganizationId { get; }
        public DocflowType DocflowType { get; }
        public Guid DocflowId { get; }
    }
}
