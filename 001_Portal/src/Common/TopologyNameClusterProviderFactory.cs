/*
 * Looks up the topology name registered for a service type and builds a new cluster provider for
 * it on each call.
 */
using System;
using System.Collections.Generic;
using Portal.ClientEx.Common.ClusterClient;
using Vostok.Clusterclient.Core.Topology;
using Vostok.Logging.Abstractions;

namespace Portal.Common
{
    internal static class TopologyNameClusterProviderFactory
    {
        /// <summary>
        /// One name per service type. A ServiceType with no entry here cannot be resolved by
        /// DefaultFor, so a new service type needs its own row; EnigmaProxy has an entry separate
        /// from Enigma.
        /// </summary>
        private static readonly IDictionary<ServiceType, string> TopologyNames = new Dictionary<ServiceType, string>
        {
            {ServiceType.Requisites, "topology/portal.requisites.service"},
            {ServiceType.Certificates, "topology/api.portal.certificates"},
            {ServiceType.BillingAccounts, "topology/billing.accounts"},
            {ServiceType.Auth, "topology/api.auth"},
            {ServiceType.Authorizator, "topology/api.portal.authorizator"},
            {ServiceType.Permissions, "topology/permissions"},
            {ServiceType.Addresses, "topology/api.addresses"},
            {ServiceType.Fias, "topology/fias"},
            {ServiceType.ApiKeyResolver, "topology/api.keys"},
            {ServiceType.Predictor, "topology/predictor"},
            {ServiceType.Events, "topology/api.news"},
            {ServiceType.Sessions, "topology/api.sessions"},
            {ServiceType.Cerberus, "topology/api.cerberus"},
            {ServiceType.Invites, "topology/api.invites" },
            {ServiceType.Enigma, "topology/api.enigma" },
            {ServiceType.Heracles, "topology/api.heracles" },
            {ServiceType.EnigmaProxy, "topology/api.enigma.proxy" }

        };

        /// <summary>
        /// Throws NotSupportedException naming the type when the type has no entry. Otherwise it
        /// creates a new provider, and nothing is cached between calls.
        /// </summary>
        public static ITopologyNameClusterProvider DefaultFor(ServiceType serviceType, ILog log)
        {
            if (!TopologyNames.TryGetValue(serviceType, out var serviceName))
                throw new NotSupportedException($"{serviceType} is not supported.");

            return new TopologyNameClusterProvider(serviceName, log);
        }
    }
}
