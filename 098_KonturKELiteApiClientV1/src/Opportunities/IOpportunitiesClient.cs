using System;
using Kontur.KELite.Api.Client.Accounts;
using Kontur.KELite.Api.Client.V1.Opportunities.POCOs;

namespace Kontur.KELite.Api.Client.V1.Opportunities
{
    /// <summary>
    /// What OpportunitiesClient does, as its callers use it.
    /// </summary>
    public interface IOpportunitiesClient
    {
        OpportunitiesDTO GetOpportunities(IAccountKey accountKey);
    }
}
