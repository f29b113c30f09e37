/*
 * Acts as an IWebProxy that routes selected requests through a proxy replica picked at random from
 * a cluster. The cluster comes from service discovery or from a provider supplied by the caller.
 * IsBypassed decides which requests go through the proxy, using an optional host list.
 * Authentication is added by a module registered with AuthenticationManager, which reads the
 * EnigmaProxyCredentials held here.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Threading;
using Portal.ClientEx.Enigma.Proxy.Internal;
using Vostok.Clusterclient.Core.Topology;
using Vostok.Clusterclient.Topology.SD;
using Vostok.Logging.Abstractions;
using Vostok.ServiceDiscovery.Kontur;

namespace Portal.ClientEx.Enigma.Proxy
{
    public class EnigmaProxy : IWebProxy
    {
        private const string SdName = "Portal.Enigma.Proxy";
        private const string SdZoneDefault = "default";

        /// <summary>
        /// Random is not thread-safe, so each thread gets its own instance. XORing the thread id
        /// into the tick-count seed keeps threads created in the same tick from drawing the same
        /// sequence.
        /// </summary>
        private static readonly ThreadLocal<Random> RandomFactory = new ThreadLocal<Random>(() => new Random(Environment.TickCount ^ Thread.CurrentThread.ManagedThreadId));
        private static Random Random => RandomFactory.Value;

        /// <summary>
        /// Runs once, before the type is first used, and registers the authentication module
        /// process-wide with AuthenticationManager.
        /// </summary>
        static EnigmaProxy()
        {
            AuthenticationManager.Register(new EnigmaAuthenticationModule());
        }

        private readonly IClusterProvider vostokTopologyProvider;
        private readonly List<Uri> targetHosts;
        private EnigmaProxyCredentials credentials;

        /// <summary>
        /// Uses service discovery in the default zone with a silent log. The host list is assigned
        /// after the chained constructor runs, which restricts proxying to those hosts.
        /// </summary>
        public EnigmaProxy(EnigmaProxyCredentials credentials, List<Uri> targetHosts)
            : this(credentials, new SilentLog())
        {
            this.targetHosts = targetHosts;
        }

        /// <summary>
        /// A null log is replaced with a silent one, and a null zone means "default". No host list
        /// is set, so IsBypassed uses the http-only rule.
        /// </summary>
        public EnigmaProxy(EnigmaProxyCredentials credentials, ILog log, string sdZone = null)
        {
            if (log == null)
                log = new SilentLog();
            this.credentials = credentials;
            vostokTopologyProvider = new ServiceDiscoveryClusterProvider(ServiceLocatorProvider.Get(log), sdZone ?? SdZoneDefault, SdName, log);
        }

        /// <summary>
        /// Uses the given provider as is. A null targetHosts means only plain http requests are
        /// proxied.
        /// </summary>
        [Obsolete("При создании EnigmaProxy рекомендуется использовать ServiceDiscovery с дефолтной топологией")]
        public EnigmaProxy(EnigmaProxyCredentials credentials, IClusterProvider externalClusterProvider, List<Uri> targetHosts = null)
        {
            this.credentials = credentials;
            this.targetHosts = targetHosts;
            vostokTopologyProvider = externalClusterProvider;
        }

        public ICredentials Credentials
        {
            get { return credentials; }

            set
            {
                // Only EnigmaProxyCredentials are accepted, because the authentication module
                // reads their key and thumbprint.
                if (value is EnigmaProxyCredentials enigmaProxyCredentials)
                {
                    credentials = enigmaProxyCredentials;
                    return;
                }

                throw new NotSupportedException(value.GetType().Name + " not supported. use EnigmaProxyCredentials");
            }
        }

        public Uri GetProxy(Uri destination)
        {
            // The provider is asked for the current replicas on every call, and one is picked
            // uniformly. An empty or null cluster throws ArgumentException instead of returning no
            // proxy.
            var urls = vostokTopologyProvider.GetCluster();
            if (urls != null && urls.Count > 0)
            {
                var i = Random.Next(0, urls.Count);
                return urls[i];
            }

            throw new ArgumentException("replicas");
        }

        public bool IsBypassed(Uri host)
        {
            // With no host list, only plain http requests go through the proxy. With a list, only
            // requests whose host name matches a listed host (ignoring case) go through; port and
            // scheme are not compared.
            if (targetHosts == null)
                return !host.Scheme.Equals("http", StringComparison.CurrentCultureIgnoreCase);
            return !targetHosts.Exists(t => string.Equals(t.Host, host.Host, StringComparison.OrdinalIgnoreCase));
        }
    }
}
