// Own assembly TelnoVik.Talk.Federations, which the first commit does not hold; written from its caller (part 025).
using Backyard.Data;
using MongoDB.Driver;
using MongoDB.Driver.Linq;
using TelnoVik.Talk.Federations.Domain;

namespace TelnoVik.Talk.Federations.Services;

internal class FederationsService : IFederationsService
{
    private readonly IRepository<Federation> _federations;

    public FederationsService(IRepository<Federation> federations)
    {
        _federations = federations;
    }

    public async Task<IReadOnlyList<Federation>> Get(string domainId, bool includeHasError)
    {
        var query = _federations.GetAll().Where(x => x.DomainId == domainId);
        if (!includeHasError)
            query = query.Where(x => !x.HasError);
        return await query.ToListAsync();
    }
}
