// TelnoVik.LIT.KELite.Core.Service.WebTransport.Http: the KE API's HTTP connector (part 096) on the program's connection
// settings: their proxy, its user and their timeout.
using System;
using System.Net;
using System.Windows.Forms;
using KE.API.Auth.Authenticators;
using KE.API.Auth.Tools;
using KE.API.Tools.Http;
using TelnoVik.LIT.KELite.Core.Settings;

namespace TelnoVik.LIT.KELite.Core.Service.WebTransport.Http
{
    public class HttpConnector : HttpConnectorBase
    {
        /// <summary>No timeout takes the one of the settings.</summary>
        public HttpConnector(IConnectionSetting setting, IAuthenticationExceptionDetector authenticationExceptionDetector, IAuthenticator authenticator,
                             IHttpLogger logger, int? timeout)
            : base(authenticationExceptionDetector, authenticator, logger, timeout ?? setting.Advanced.Timeout)
        {
            WebProxyProvider = new SettingsWebProxyProvider(setting, () => SuppressUI);
        }

        /// <summary>Set, a proxy that refuses the request's user is not told to the user: the request just fails.</summary>
        public bool SuppressUI { get; set; }

        private class SettingsWebProxyProvider : IWebProxyProvider
        {
            private readonly IConnectionSetting setting;
            private readonly Func<bool> suppressUI;

            public SettingsWebProxyProvider(IConnectionSetting setting, Func<bool> suppressUI)
            {
                this.setting = setting ?? throw new ArgumentNullException(nameof(setting));
                this.suppressUI = suppressUI;
            }

            public IWebProxy GetWebProxy(Uri uri)
            {
                var accessor = new ProxySettingAccessor(setting);
                var proxy = accessor.GetWebProxy(uri);
                proxy.Credentials = accessor.GetProxyCredential();
                return proxy;
            }

            /// <summary>
            /// The proxy is already given the user of the settings (the signed-in user for the system's proxy), so there is no
            /// other to try: the user is told to change the settings, and the request fails.
            /// </summary>
            public bool TryAuthenticate()
            {
                if (!suppressUI())
                    MessageBox.Show("Прокси-сервер не принял пользователя. Укажите пользователя и пароль прокси-сервера в настройках подключения.",
                                    "Подключение", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return false;
            }
        }
    }
}
