/*
 * Connection-check operations: create detecting and proxy addresses, probe a socket on an address
 * and port, send an HTTP request, and expose proxy state, the proxy and both URIs.
 */
using System;
using System.Net;

namespace TelnoVik.LIT.ReportsSender.Settings.ConnectionSettings.Check
{
    public interface INetConnection
    {
        IPAddress CreateDetectingIP();
        IPAddress CreateProxyIP();

        void DetectSocket(IPAddress addr, int port);

        void SendHttpRequest();

        bool IsUsingProxy { get; }

        bool IsBypassed { get; }

        Uri ProxyUri { get; }

        IWebProxy Proxy { get; }

        Uri DetectingUri { get; }
    }
}
