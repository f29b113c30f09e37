/*
 * Adds up the storage sizes of the domain's standalone, webinar and broadcast presentation
 * features, then writes that one total back onto each of those features that exists. Only active
 * features add to the sum. A missing or inactive feature counts as zero, but a null size on an
 * active feature makes the whole total null. The future-features hook does nothing here.
 */
using System.Linq;
using System.Threading.Tasks;

using TelnoVik.Talk.UserDomains.Domain;

namespace TelnoVik.Talk.UserDomains.Services.DomainEnrichers;

public class PresentationsStorageSizeDomainEnricher : IDomainEnricher
{
    public Task EnrichAsync(UserDomain domain)
    {
        var presentationsSizeMb = domain.Features.Presentations is {IsActive : true}
                                      ? domain.Features.Presentations.StorageSizeMb
                                      : 0;

        // If Stream, Webinar or Presentations is missing, the pattern fails and this value is 0,
        // not null.
        var webinarPresentationsSizeMb = domain.Features.Stream?.Webinar?.Presentations is {IsActive : true}
                                             ? domain.Features.Stream?.Webinar?.Presentations.StorageSizeMb
                                             : 0;

        var broadcastPresentationsSizeMb = domain.Features.Stream?.Broadcast?.Presentations is {IsActive : true}
                                               ? domain.Features.Stream?.Broadcast?.Presentations.StorageSizeMb
                                               : 0;

        var totalPresentationsSizeMb = GetIntSum(
            presentationsSizeMb,
            webinarPresentationsSizeMb,
            broadcastPresentationsSizeMb);

        // The total is written even to inactive features, so every present feature carries the
        // same domain-wide figure.
        if (domain.Features.Presentations != null)
        {
            domain.Features.Presentations.TotalStorageSizeMb = totalPresentationsSizeMb;
        }

        if (domain.Features.Stream?.Webinar?.Presentations != null)
        {
            domain.Features.Stream.Webinar.Presentations.TotalStorageSizeMb = totalPresentationsSizeMb;
        }

        if (domain.Features.Stream?.Broadcast?.Presentations != null)
        {
            domain.Features.Stream.Broadcast.Presentations.TotalStorageSizeMb = totalPresentationsSizeMb;
        }

        return Task.CompletedTask;
    }

    public Task EnrichFutureFeatures(UserDomain domain, DomainFeatures resultFeatures)
    {
        return Task.CompletedTask;
    }

    /// <summary>
    /// Returns null if any value is null, otherwise the plain sum. For example, 100, 0 and 50 give
    /// 150, while 100, null and 50 give null.
    /// </summary>
    private static int? GetIntSum(params int?[] values)
    {
        if (values.Any(x => x == null))
        {
            return null;
        }

        return values.Sum(x => x!.Value);
    }
}
