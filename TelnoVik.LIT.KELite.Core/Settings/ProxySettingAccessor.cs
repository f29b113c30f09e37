// TelnoVik.LIT.KELite.Core.Settings: the proxy of the connection settings as the web requests take it.
using System;
using System.Net;
using TelnoVik.LIT.KELite.Core.Service.WebTransport;
using TelnoVik.LIT.KELite.Tools.DBSettings.Services;
using TelnoVik.LIT.KELite.Tools.Security;

namespace TelnoVik.LIT.KELite.Core.Settings
{
    public class ProxySettingAccessor
    {
        private readonly Func<IConnectionSetting> getSetting;
        private readonly IDBPasswordService passwordService = new DBPasswordService(new PasswordStoreService());

        /// <summary>The proxy of the program's core settings, as they are when asked.</summary>
        public ProxySettingAccessor() : this(() => KELiteCoreSettingsProvider.Instance.Settings)
        {
        }

        public ProxySettingAccessor(IConnectionSetting setting) : this(() => setting)
        {
            if (setting == null) throw new ArgumentNullException(nameof(setting));
        }

        private ProxySettingAccessor(Func<IConnectionSetting> getSetting)
        {
            this.getSetting = getSetting;
        }

        /// <summary>
        /// The proxy for the address: none (an empty proxy that bypasses everything), the system's, or the one of the
        /// settings.
        /// </summary>
        public IWebProxy GetWebProxy(Uri uri)
        {
            var proxy = getSetting().Proxy;
            switch (proxy.Mode)
            {
                case ProxyMode.NoProxy:
                    return new WebProxy();
                case ProxyMode.System:
                    return WebRequest.GetSystemWebProxy();
                case ProxyMode.Manual:
                    if (string.IsNullOrWhiteSpace(proxy.Address))
                        throw new InvalidOperationException("The proxy address is not set");
                    return new WebProxy(new UriBuilder(Uri.UriSchemeHttp, proxy.Address.Trim(), proxy.Port).Uri, proxy.BypassOnLocal);
                default:
                    throw new ArgumentOutOfRangeException(nameof(proxy.Mode), proxy.Mode, null);
            }
        }

        /// <summary>The user of a proxy that asks for one: the settings' user, or the signed-in user's for the system proxy.</summary>
        public ICredentials GetProxyCredential()
        {
            var proxy = getSetting().Proxy;
            if (proxy.Mode == ProxyMode.System)
                return CredentialCache.DefaultNetworkCredentials;
            if (proxy.Mode == ProxyMode.Manual && proxy.UseAuthentication)
                return new NetworkCredential(proxy.UserName, passwordService.Decode(proxy.EncodedPassword));
            return null;
        }
    }
}
