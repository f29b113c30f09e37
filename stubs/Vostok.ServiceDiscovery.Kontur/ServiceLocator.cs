// Stand-in for Vostok.ServiceDiscovery (Kontur) (not served by any registry): finds the replicas of
// an application in an environment. Here they are read from cluster config at
// "sd/<environment>/<application>" (one replica url a value).
using Vostok.ClusterConfig.Client;
using Vostok.ClusterConfig.Client.Abstractions;
using Vostok.Logging.Abstractions;

namespace Vostok.ServiceDiscovery.Abstractions
{
    public interface IServiceTopology
    {
        IReadOnlyList<Uri> Replicas { get; }
    }

    public interface IServiceLocator
    {
        /// <summary>The application's topology, or null when it is not registered.</summary>
        IServiceTopology Locate(string environment, string application);
    }
}

namespace Vostok.ServiceDiscovery.Kontur
{
    using Vostok.ServiceDiscovery.Abstractions;

    public class ServiceTopology : IServiceTopology
    {
        public ServiceTopology(IReadOnlyList<Uri> replicas) => Replicas = replicas;

        public IReadOnlyList<Uri> Replicas { get; }
    }

    public class ClusterConfigServiceLocator : IServiceLocator
    {
        private readonly IClusterConfigClient client;
        private readonly ILog log;

        public ClusterConfigServiceLocator(IClusterConfigClient client, ILog log)
        {
            this.client = client ?? throw new ArgumentNullException(nameof(client));
            this.log = log ?? new SilentLog();
        }

        public IServiceTopology Locate(string environment, string application)
        {
            var node = client.Get("sd/" + environment + "/" + application);
            if (node == null)
                return null;
            var replicas = new List<Uri>();
            foreach (var value in node.Children.Where(c => c.Name == null).Select(c => c.Value))
                if (Uri.TryCreate(value.Contains("://") ? value : "http://" + value, UriKind.Absolute, out var replica))
                    replicas.Add(replica);
                else
                    log.Warn("Bad replica '{Replica}' of '{Application}' in '{Environment}'.", value, application, environment);
            return new ServiceTopology(replicas);
        }
    }

    public static class ServiceLocatorProvider
    {
        private static volatile IServiceLocator instance;

        public static IServiceLocator Get(ILog log = null) => instance ??= new ClusterConfigServiceLocator(ClusterConfigClient.Default, log);

        public static void Configure(IServiceLocator locator) => instance = locator ?? throw new ArgumentNullException(nameof(locator));
    }
}
