/*
 * Fetches a string-to-string dictionary from a caller-given URI through a cluster-client request
 * sender. Instances are built only through StartBuilder: the builder collects an optional log
 * (silent by default) and an optional timeout. Build passes them to the private constructor, which
 * falls back to five seconds when no timeout was given. The cluster client comes from
 * MinimalClusterClientFactory, which sets a fake cluster provider, as-is replica ordering,
 * universal transport and global replica storage under the service name valdavo.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using JetBrains.Annotations;
using Portal.Common;
using Portal.ClientEx.Common.ClusterClient;
using Vostok.Clusterclient.Core;
using Vostok.Clusterclient.Core.Model;
using Vostok.Clusterclient.Core.Ordering;
using Vostok.Clusterclient.Core.Ordering.Storage;
using Vostok.Clusterclient.Transport;
using Vostok.Logging.Abstractions;

namespace Portal.ClientEx.Valdavo;

[PublicAPI]
public class ValdavoClient : IValdavoClient
{
    private readonly IClusterClientRequestSender sender;
    private readonly ILog log;
    /// <summary>
    /// Used only when the builder received no timeout.
    /// </summary>
    private readonly TimeSpan defaultTimeout = TimeSpan.FromSeconds(5);

    private ValdavoClient(ILog log, TimeSpan? timeout)
    {
        this.log = log;
        sender = new ClusterClientRequestSender(new MinimalClusterClientFactory(),
            new DefaultServiceResponseHandler(), timeout ?? defaultTimeout, this.log);
    }

    public static ValdavoClientBuilder StartBuilder()
    {
        return new ValdavoClientBuilder();
    }
    
    /// <summary>
    /// Sends a plain GET to the full uri with the Forking3 strategy; a null timeout is passed on to
    /// the sender as is.
    /// </summary>
    public async Task<OperationResult<Dictionary<string, string>>> GetExternalTopologyUris(string uri, TimeSpan? timeout = null)
    {
        var result = await sender.SendAsync<Dictionary<string, string>>(Request.Get(uri),
            RequestStrategy.Forking3, log, timeout).ConfigureAwait(false);
        return result;
    }
    
    public class ValdavoClientBuilder
    {
        private TimeSpan? timeout;
        /// <summary>
        /// SilentLog discards messages, so a client built without WithLog writes no log output.
        /// </summary>
        private ILog log = new SilentLog();

        internal ValdavoClientBuilder()
        {
        }

        public ValdavoClientBuilder WithLog(ILog givenLog)
        {
            log = givenLog;
            return this;
        }

        public ValdavoClientBuilder WithTimeout(TimeSpan givenTimeOut)
        {
            timeout = givenTimeOut;
            return this;
        }

        /// <summary>
        /// Each Build call creates a separate client with its own sender.
        /// </summary>
        public ValdavoClient Build()
        {
            return new ValdavoClient(log, timeout);
        }
    }
}

internal class MinimalClusterClientFactory : IClusterClientFactory
{
    public IClusterClient InitializeClusterClient(ILog log, ClusterClientSetup configOverride)
    {
        return new ClusterClient(log, setup =>
        {
            setup.ClusterProvider = new FakeClusterProvider();
            setup.TargetServiceName = "valdavo";
            setup.ReplicaOrdering = new AsIsReplicaOrdering();
            setup.SetupUniversalTransport();
            setup.ReplicaStorageScope = ReplicaStorageScope.Global;
            // The override runs after the defaults above, so any setting it changes replaces them.
            configOverride(setup);
        });
    }
}
