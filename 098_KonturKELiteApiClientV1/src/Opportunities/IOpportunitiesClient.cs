using System;
using JetBrains.Annotations;
using Kontur.KELite.Api.Client.Accounts;
using Kontur.KELite.Api.Client.ServiceDescriptions;
using Kontur.KELite.Api.Client.V1.Opportunities.POCOs;
using Resta.UriTemplates;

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
