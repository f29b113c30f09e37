/*
 * Holds the per-domain settings for private file storage: a host, an API key and a fallback switch
 * on top of the shared available and enabled flags. Instances start from CreateDefault with
 * everything off and empty. Modify applies a user edit and encrypts the key. SystemModify copies
 * another instance's stored values.
 */
using TelnoVik.Talk.Common;

namespace TelnoVik.Talk.UserDomains.Domain
{
    public class PrivateFileStorageFeatureSettings : FeatureSettings
    {
        public string? Host { get; private set; }

        public string? ApiKey { get; private set; }

        public bool EnableFallback { get; private set; }

        private PrivateFileStorageFeatureSettings(bool available, bool enabled, string host, string apiKey, bool enableFallback)
            : base(available, enabled)
        {
            Host = host;
            ApiKey = apiKey;
            EnableFallback = enableFallback;
        }

        /// <summary>
        /// Both flags are false and host and key are empty strings, so the feature starts off and
        /// unconfigured.
        /// </summary>
        public static PrivateFileStorageFeatureSettings CreateDefault()
        {
            var defaultHost = string.Empty;
            var defaultApiKey = string.Empty;
            var defaultEnableFallback = false;

            return new PrivateFileStorageFeatureSettings(false, false, defaultHost, defaultApiKey, defaultEnableFallback);
        }

        /// <summary>
        /// The host and API key are copied from the source, then the base fields.
        /// EnableFallback is copied from the source as well.
        /// </summary>
        public override void SystemModify(FeatureSettings settings)
        {
            var privateFileStorageSettings = (PrivateFileStorageFeatureSettings)settings;
            Host = privateFileStorageSettings.Host;
            ApiKey = privateFileStorageSettings.ApiKey;
            EnableFallback = privateFileStorageSettings.EnableFallback;
            base.SystemModify(settings);
        }

        /// <summary>
        /// A null host or apiKey keeps the current value rather than clearing it. ApiKey stores the
        /// result of HidingSecrete.EncryptStringToBytes under hidingSecreteKey, not the plain key.
        /// SystemModify copies that stored value unchanged. Only Enabled is changed here; Available
        /// stays as it was.
        /// </summary>
        public void Modify(bool enabled, string? host, string? apiKey, string hidingSecreteKey)
        {
            Enabled = enabled;
            if (host != null)
                Host = host;
            if (apiKey != null)
                ApiKey = HidingSecrete.EncryptStringToBytes(hidingSecreteKey, apiKey);
        }
    }
}
