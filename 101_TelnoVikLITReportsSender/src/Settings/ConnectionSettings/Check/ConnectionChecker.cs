/*
 * Tests whether a given URI can be reached, in two stages: a raw TCP connect, then a full HTTP
 * request. Each stage's outcome becomes a ConnectionResult rather than an exception. Run picks the
 * TCP target: the proxy host and port when a proxy mode is set and the URI is not bypassed,
 * otherwise the URI's own host and port. The HTTP stage runs only after the TCP stage reports OK,
 * so the first failing stage supplies the returned result. All network work goes through
 * INetConnection.
 */
using System;
using System.Net;
using System.Net.Sockets;

using JetBrains.Annotations;

using TelnoVik.LIT.KELite.Core.Settings;

namespace TelnoVik.LIT.ReportsSender.Settings.ConnectionSettings.Check
{
    internal class ConnectionChecker
    {
        internal ConnectionChecker([NotNull] Uri detectingUri, IConnectionSetting settings)
            : this(new NetConnection(settings, detectingUri))
        {
        }

        /// <summary>
        /// Accepting the interface lets the checker run against any INetConnection; a null argument
        /// throws at once.
        /// </summary>
        internal ConnectionChecker([NotNull] INetConnection netConnection)
        {
            if (netConnection == null)
                throw new System.ArgumentNullException("testHelper");
            this.netConnection = netConnection;
        }

        /// <summary>
        /// запустить тестирование соединения
        /// </summary>
        public ConnectionResult Run()
        {
            ConnectionResult result;

            if (netConnection.IsUsingProxy && !netConnection.IsBypassed)
                result = ProxyDetect();
            else
                result = NoProxyDetect();
            return result;
        }

        private ConnectionResult ProxyDetect()
        {
            IPAddress addr = netConnection.CreateProxyIP();
            // A failed TCP connect to the proxy ends the check here, before any HTTP request is
            // tried.
            var tcpDetectResult = DetectTcpConnect(addr, netConnection.ProxyUri.Port);
            if (tcpDetectResult.Status != ConnectionStatus.OK)
                return tcpDetectResult;
            // When the proxy would not be used for this URI, an HTTP request would not exercise
            // it, so the check reports Failed with an explanatory message instead of going on.
            if (netConnection.Proxy.IsBypassed(netConnection.DetectingUri))
            {
                string message = string.Format("Для доступа к {0} Proxy не требуется. ProxyDetect провести невозможно.", netConnection.DetectingUri);
                return new ConnectionResult(ConnectionStatus.Failed, message);
            }
            return DetectHttpRequest(netConnection);
        }

        private ConnectionResult NoProxyDetect()
        {
            IPAddress addr = netConnection.CreateDetectingIP();
            var connectResult = DetectTcpConnect(addr, netConnection.DetectingUri.Port);
            if (connectResult.Status == ConnectionStatus.OK)
                return DetectHttpRequest(netConnection);
            return connectResult;
        }

        /// <summary>
        /// Only SocketException becomes a Failed result, with the full exception text in Details.
        /// Address resolution happens before this method is called, and its exceptions are not
        /// caught here or in Run.
        /// </summary>
        private ConnectionResult DetectTcpConnect(IPAddress addr, int port)
        {
            try
            {
                netConnection.DetectSocket(addr, port);
            }
            catch (SocketException ex)
            {
                string message = string.Format("Не удалось установить TCP соединение с {0}:{1}", addr, port);
                return new ConnectionResult(ConnectionStatus.Failed, message, ex.ToString());
            }
            return new ConnectionResult(ConnectionStatus.OK);
        }

        /// <summary>
        /// Unlike the TCP stage, every exception from the request is caught, so each HTTP outcome
        /// comes back as a result: a fixed text in Message and, on failure, the exception text in
        /// Details.
        /// </summary>
        private static ConnectionResult DetectHttpRequest(INetConnection netConnection)
        {
            try
            {
                netConnection.SendHttpRequest();
                return new ConnectionResult(ConnectionStatus.OK, "HTTP запрос выполнен успешно.");
            }
            catch (Exception ex)
            {
                return new ConnectionResult(ConnectionStatus.Failed, "HTTP запрос выполнить не удалось.", ex.ToString());
            }
        }

        private readonly INetConnection netConnection;
    }
}
