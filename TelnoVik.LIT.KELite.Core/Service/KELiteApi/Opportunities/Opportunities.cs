// TelnoVik.LIT.KELite.Core.Service.KELiteApi.Opportunities: what the reporting service lets an account do, and tells the
// program of it (the opportunities of the KELite API: names with string values).
using System;
using System.Collections.Generic;
using System.Linq;
using TelnoVik.LIT.KELite.Core.Data;

namespace TelnoVik.LIT.KELite.Core.Service.KELiteApi.Opportunities
{
    public interface IOpportunitiesProvider
    {
        /// <summary>The account's opportunities; none (every switch off) when the service could not be asked.</summary>
        Opportunities GetOrEmpty(IAccount account);
    }

    public class Opportunities
    {
        private readonly IDictionary<string, string> values;

        public Opportunities(IDictionary<string, string> values)
        {
            this.values = new Dictionary<string, string>(values ?? new Dictionary<string, string>(), StringComparer.OrdinalIgnoreCase);
        }

        public static Opportunities Empty => new Opportunities(null);

        /// <summary>Documents kept only here may be deleted.</summary>
        public bool KELiteAllowToDeleteLocalDC => IsOn(nameof(KELiteAllowToDeleteLocalDC));

        public bool ShowKewebMassSendingAd => IsOn(nameof(ShowKewebMassSendingAd));

        /// <summary>The program's support ends soon.</summary>
        public bool KeLiteEndOfSupportNotification => IsOn(nameof(KeLiteEndOfSupportNotification));

        /// <summary>The service no longer takes the program's requests.</summary>
        public bool KeLiteAbonentApiRequestsOff => IsOn(nameof(KeLiteAbonentApiRequestsOff));

        public DecryptedContentOpportunity DecryptedContentOpportunity =>
            new DecryptedContentOpportunity(IsOn("EnableDecryptedContents"),
                                            Find("DecryptedContentsDisabledFor")?.Split(new[] {',', ';', ' '}, StringSplitOptions.RemoveEmptyEntries).Select(Guid.Parse).ToArray() ?? new Guid[0]);

        /// <summary>The program's licence as the service gives it; none when it gives none.</summary>
        public string Licence => Find("KELiteLicence");

        /// <summary>The features the licence names.</summary>
        public string[] LicencedFeatures =>
            Find("KELiteLicencedFeatures")?.Split(new[] {',', ';', ' '}, StringSplitOptions.RemoveEmptyEntries) ?? new string[0];

        private string Find(string name) => values.TryGetValue(name, out var value) && !string.IsNullOrWhiteSpace(value) ? value.Trim() : null;

        private bool IsOn(string name) => bool.TryParse(Find(name), out var on) && on;
    }

    /// <summary>Whether the account sends the decrypted content of its reports to the service, and for which organizations not.</summary>
    public class DecryptedContentOpportunity
    {
        public DecryptedContentOpportunity(bool enableDecryptedContents, ICollection<Guid> decryptedContentsDisabledFor)
        {
            EnableDecryptedContents = enableDecryptedContents;
            DecryptedContentsDisabledFor = decryptedContentsDisabledFor ?? throw new ArgumentNullException(nameof(decryptedContentsDisabledFor));
        }

        public bool EnableDecryptedContents { get; }

        /// <summary>The service's ids of the organizations whose decrypted content is not sent.</summary>
        public ICollection<Guid> DecryptedContentsDisabledFor { get; }
    }
}
