// TelnoVik.LIT.KELite.Core.Service.KELiteApi.Opportunities: the accounts' opportunities read from the KELite API, each kept
// a few minutes (the program asks for them often, for every account).
using System;
using System.Collections.Concurrent;
using log4net;
using TelnoVik.LIT.KELite.Core.Data;

namespace TelnoVik.LIT.KELite.Core.Service.KELiteApi.Opportunities
{
    public class OpportunitiesProvider : IOpportunitiesProvider
    {
        private static readonly TimeSpan lifetime = TimeSpan.FromMinutes(5);
        private readonly IKELiteApiClientFactory clientFactory;
        /// <summary>
        /// Keyed by account id: the UTC time of the read and the opportunities read.
        /// </summary>
        private readonly ConcurrentDictionary<Guid, (DateTime Read, Opportunities Opportunities)> read = new ConcurrentDictionary<Guid, (DateTime, Opportunities)>();

        public OpportunitiesProvider(IKELiteApiClientFactory clientFactory)
        {
            this.clientFactory = clientFactory ?? throw new ArgumentNullException(nameof(clientFactory));
        }

        public Opportunities GetOrEmpty(IAccount account)
        {
            if (account == null) throw new ArgumentNullException(nameof(account));
            // An entry younger than five minutes is returned without asking the service. For
            // example, one read at 10:00 is reused at 10:04, and at 10:05 the service is asked
            // again.
            if (read.TryGetValue(account.Id, out var kept) && DateTime.UtcNow - kept.Read < lifetime)
                return kept.Opportunities;
            try
            {
                // A null answer gives empty opportunities, because the Opportunities constructor
                // treats null as no values.
                var opportunities = new Opportunities(clientFactory.CreateFor(account).V1.OpportunitiesClient.GetOpportunities(account.GetAccountKey())?.Opportunities);
                // Only successful reads are kept.
                read[account.Id] = (DateTime.UtcNow, opportunities);
                return opportunities;
            }
            catch (Exception exception)
            {
                // On failure the warning is logged and Empty is returned without being cached,
                // even when an older entry exists, so the next call asks the service again.
                log.Warn($"Не удалось получить возможности учетной записи '{account.Title}'", exception);
                return Opportunities.Empty;
            }
        }

        private static readonly ILog log = LogManager.GetLogger("Core");
    }
}
