/*
 * Computes one combined presentations storage size from the domain's regular, webinar and
 * broadcast presentation features and writes that total back to each of those features that
 * exists. EnrichAsync only calls the static calculation and completes synchronously.
 */
using System.Linq;
using System.Threading.Tasks;

using TelnoVik.Talk.Platform.UserDomains.Domain;

namespace TelnoVik.Talk.Platform.UserDomains.Services.DomainEnrichers
{
    public class PresentationsStorageSizeDomainEnricher : IDomainEnricher
    {
        public Task EnrichAsync(UserDomain domain)
        {
            UpdateTotalPresentationsSize(domain.Features);

            return Task.CompletedTask;
        }

        public static void UpdateTotalPresentationsSize(DomainFeatures domainFeatures)
        {
            // An absent or inactive feature contributes 0, while an active one passes its own size
            // on unchanged.
            var presentationsStorageSize = domainFeatures.Presentations is { IsActive: true } ? domainFeatures.Presentations.StorageSizeMb : 0;
            var webinarPresentationsStorageSize = domainFeatures.Stream?.Webinar?.Presentations is { IsActive: true } ? domainFeatures.Stream?.Webinar?.Presentations.StorageSizeMb : 0;
            var broadcastPresentationsStorageSize = domainFeatures.Stream?.Broadcast?.Presentations is { IsActive: true } ? domainFeatures.Stream?.Broadcast?.Presentations.StorageSizeMb : 0;

            // For example, active regular and webinar sizes of 100 and 50 with an inactive
            // broadcast feature give 150.
            var totalPresentationsStorageSize = GetIntSum(presentationsStorageSize, webinarPresentationsStorageSize, broadcastPresentationsStorageSize);

            // The same total is stored on every present feature, inactive ones included, and null
            // features are skipped.
            if (domainFeatures.Presentations != null)
                domainFeatures.Presentations.TotalStorageSizeMb = totalPresentationsStorageSize;
            if (domainFeatures.Stream?.Webinar?.Presentations != null)
                domainFeatures.Stream.Webinar.Presentations.TotalStorageSizeMb = totalPresentationsStorageSize;
            if (domainFeatures.Stream?.Broadcast?.Presentations != null)
                domainFeatures.Stream.Broadcast.Presentations.TotalStorageSizeMb = totalPresentationsStorageSize;
        }

        private static int? GetIntSum(params int?[] values)
        {
            // Any null argument makes the result null instead of being counted as zero.
            if (values.Any(x => x == null))
                return null;

            return values.Sum(x => x!.Value);
        }
    }
}
