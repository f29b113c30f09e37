/*
 * Carries out the network operations of the connection check against one detecting URI. The
 * constructor builds the web proxy from the connection settings, attaches the proxy credentials,
 * and asks it for the proxy URI for the detecting URI. These three values do not change after
 * construction. Host names resolve through DNS to the first address returned. A raw TCP socket
 * tests the port, and SendHttpRequest sends a request to the detecting URI through HttpConnector
 * with its UI suppressed.
 */
using System;
using System.Net;
using System.Net.Sockets;

using KE.API.Auth.Authenticators;
using KE.API.Auth.Tools;

using TelnoVik.LIT.KELite.Core.Service.WebTransport;
using TelnoVik.LIT.KELite.Core.Service.WebTransport.Http;
using TelnoVik.LIT.KELite.Core.Settings;

namespace TelnoVik.LIT.ReportsSender.Settings.ConnectionSettings.Check
{
    internal class NetConnection : INetConnection
    {
        public NetConnection(IConnectionSetting settings, Uri detectingUri)
        {
            if (detectingUri == null) throw new ArgumentNullException("detectingUri");
            DetectingUri = detectingUri;
            this.settings = settings;
            Proxy = GetProxy(settings, detectingUri);
            // ProxyUri depends on Proxy, so the proxy must be built first in the constructor.
            ProxyUri = Proxy.GetProxy(detectingUri);
        }

        public bool IsUsingProxy
        {
            // Looks only at the configured mode, so any mode other than NoProxy counts, even when
            // the URI itself is bypassed; IsBypassed covers that case separately.
            get { return settings.Proxy.Mode != ProxyMode.NoProxy; }
        }

        public void DetectSocket(IPAddress addr, int port)
        {
            var socket = new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp);
            socket.Connect(addr, port);
        }

        public void SendHttpRequest()
        {
            // SuppressUI stops the connector from showing its own interface during the check. A
            // failure surfaces as an exception, which the checker turns into a result.
            var httpConnector = new HttpConnector(settings, new AuthenticationExceptionDetector(), new EmptyAuthenticator(), null, null) {SuppressUI = true};
            httpConnector.Invoke(DetectingUri, null, null);
        }

        public IPAddress CreateDetectingIP()
        {
            return CreateIP(DetectingUri.DnsSafeHost);
        }

        public IPAddress CreateProxyIP()
        {
            return CreateIP(ProxyUri.DnsSafeHost);
        }

        public bool IsBypassed
        {
            get { return Proxy.IsBypassed(DetectingUri); }
        }

        public Uri ProxyUri
        {
            get;
            private set;
        }

        public IWebProxy Proxy
        {
            get;
            private set;
        }

        public Uri DetectingUri
        {
            get;
            private set;
        }

        /// <summary>
        /// Builds the IWebProxy for the detecting URI from the settings and attaches the configured
        /// proxy credentials to the returned object.
        /// </summary>
        private static IWebProxy GetProxy(IConnectionSetting setting, Uri detectingUri)
        {
            var proxySetting = new ProxySettingAccessor(setting);
            var proxy = proxySetting.GetWebProxy(detectingUri);
            proxy.Credentials = proxySetting.GetProxyCredential();
            return proxy;
        }

        /// <summary>
        /// Reports whether WebProxy accepts the address string and port. Any exception from the
        /// constructor, such as one for a malformed address, yields false instead of propagating.
        /// </summary>
        public static bool IsValidProxy(string proxyUriString, int port)
        {
            try
            {
                var _ = new WebProxy(proxyUriString, port);
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// /// <summary>
        /// сформировать IP
        /// </summary>
        private static IPAddress CreateIP(string hostName)
        {
            return GetHostAddress(hostName);
        }

        /// <summary>
        /// A failed lookup is rethrown with the host name in the message and the original as the
        /// inner exception. An empty address list returns null; otherwise the first address in the
        /// list is used.
        /// </summary>
        private static IPAddress GetHostAddress(string hostname)
        {
            IPHostEntry ipHostEntry;
            try
            {
                ipHostEntry = Dns.GetHostEntry(hostname);
            }
            catch (Exception ex)
            {
                throw new Exception("Не удалось определить IP-адрес хоста '" + hostname + "'.", ex);
            }
            if (ipHostEntry.AddressList.Length == 0)
                return null; // say that we are unable to detect;
            return ipHostEntry.AddressList[0];
        }

        private readonly IConnectionSetting settings;
    }
}
