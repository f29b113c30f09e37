/*
 * Queries the portal requisites API through the service-user client. One method checks whether any
 * user has a given login; the other reads a user's auxiliary/merged-entities list. The first
 * passes failures to EnsureSuccess; the second turns them into an empty list.
 */
using Kontur.Rest.Filter;
using Portal.Common;
using Portal.Requisites;

namespace TelnoVik.Talk.GarroRia.Services;

public class PortalRequisitesService : IPortalRequisitesService
{
    public PortalRequisitesService(IPortalClientFactory clientFactory)
    {
        _clientFactory = clientFactory;
    }

    /// <summary>
    /// Matches the exact login field; success means at least one user was found, and a failed call
    /// throws an exception.
    /// </summary>
    public async Task<bool> ContainsUserWithEmail(string email)
    {
        // Only base/login is requested, because the answer depends on TotalCount alone.
        var searchRequest = new SearchRequest
            {
                Fields = new List<string>
                    {
                        "base/login"
                    },
                Filter = new ComparisonFilter("base/login", email, ComparisonOperator.Equals)
            };
        var result = await _clientFactory
                           .CreateClientWithServiceUser()
                           .Requisites
                           .Users
                           .SearchAsync(searchRequest);
        result.EnsureSuccess();
        return result!.Response!.TotalCount != 0;
    }

    public async Task<IList<string>> GetMergedEntities(string userKey)
    {
        // A key that is not a GUID, e.g. an email address, returns an empty list without any
        // request; this check also keeps Guid.Parse below from throwing.
        if (!Guid.TryParse(userKey, out _))
            return new List<string>();

        var requisitesResult = await _clientFactory
                                     .CreateClientWithServiceUser()
                                     .Requisites
                                     .Users
                                     .GetAsync(Guid.Parse(userKey));
        if (!requisitesResult.IsSuccessful())
            return new List<string>();

        return requisitesResult.Response!.Requisites.GetListOrEmpty("auxiliary/merged-entities");
    }

    private readonly IPortalClientFactory _clientFactory;
}
