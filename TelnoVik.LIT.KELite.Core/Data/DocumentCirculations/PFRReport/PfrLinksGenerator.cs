using System;
using System.Linq;
using Kontur.Api;
using Kontur.KELite.Api.Client.V1.ExternalServices;
using TelnoVik.LIT.KELite.Core.Data.DocumentCirculations;
using TelnoVik.LIT.KELite.Core.Docflows.Models;
using TelnoVik.LIT.KELite.Core.Service.KELiteApi;

namespace TelnoVik.LIT.KELite.Core.Data.DocumentCirculations.PFRReport
{
    /// <summary>Where the user prepares a report to the pension fund: the service's web editor.</summary>
    public interface IPfrLinksGenerator
    {
        Uri GetPrepareReportLink(IAccount[] accounts);
    }

    /// <summary>The web editor of the first account's server, opened on a pension fund report for the accounts' abonents.</summary>
    public class PfrLinksGenerator : IPfrLinksGenerator
    {
        private readonly IKELiteApiClientWithoutAuthenticationProvider clientProvider;

        public PfrLinksGenerator(IKELiteApiClientWithoutAuthenticationProvider clientProvider)
        {
            this.clientProvider = clientProvider ?? throw new ArgumentNullException(nameof(clientProvider));
        }

        public Uri GetPrepareReportLink(IAccount[] accounts)
        {
            if (accounts == null) throw new ArgumentNullException(nameof(accounts));
            var editor = clientProvider.GetOrCreate(accounts.FirstOrDefault()?.ServerName).V1.ExternalServicesClient.GetUriFor(ExternalServiceName.KELiteWebEditor)
                                       .AddQueryParameter("docflowType", KELiteDocflowTypes.Find(DCType.Pfr));
            return accounts.OfType<IServerAccount>().Select(account => account.AbonentId.ToString("N")).Distinct()
                           .Aggregate(editor, (uri, abonentId) => uri.AddQueryParameter("abonentId", abonentId));
        }
    }
}
