/*
 * Makes corporate telephony follow SIP: it is available exactly when SIP settings exist and report
 * Available as true.
 */
using System.Threading.Tasks;
using TelnoVik.Talk.Platform.UserDomains.Domain;

namespace TelnoVik.Talk.Platform.UserDomains.Services.DomainEnrichers
{
    public class DependentFeaturesDomainEnricher : IDomainEnricher
    {
        public Task EnrichAsync(UserDomain domain)
        {
            EnrichFeatures(domain.Features);
            return Task.CompletedTask;
        }
        
        /// <summary>
        /// Static, so it works on a features object directly. A null CorpTelephony leaves
        /// everything unchanged, while a null Sip or a null Available switches corporate telephony
        /// off.
        /// </summary>
        public static void EnrichFeatures(DomainFeatures features)
        {
            var corpTelephonySettings = features.CorpTelephony;
            if (corpTelephonySettings == null)
                return;
            
            var availableSip = features.Sip?.Available;
            corpTelephonySettings.SetAvailable(availableSip == true);
        }
    }
}
