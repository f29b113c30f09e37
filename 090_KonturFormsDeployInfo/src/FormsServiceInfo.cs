/*
 * Describes a deployable service by its identity, default port, discovery beacon, base URL,
 * project path, deploy path and topology name. The package name is built from the identity, and
 * the deploy path is checked for null only when it is read, so a record without one can still be
 * created.
 */
using System;

namespace Kontur.Forms.Deploy.Info
{
    public record FormsServiceInfo(
        FormsServiceIdentity Identity,
        int DefaultStandalonePort,
        string ServiceDiscoveryBeaconName,
        string DefaultBaseUrl,
        string CSProjPath,
        string houstonApplicationPath,
        string ClusterConfigTopologyName)
        : IFormsServiceInfo
    {
        public string PackageName => $"Forms.{Identity.Subproject}.{Identity.ApplicationName}";

        /// <summary>
        /// These get-only declarations replace the synthesized init properties, so a with
        /// expression cannot change them.
        /// </summary>
        public int DefaultStandalonePort { get; } = DefaultStandalonePort;

        public string ServiceDiscoveryBeaconName { get; } = ServiceDiscoveryBeaconName;

        public string ClusterConfigTopologyName { get; } = ClusterConfigTopologyName;

        public string HoustonApplicationPath
        {
            get
            {
                return houstonApplicationPath
                    ?? throw new Exception("Unable to get houston application name for " +
                    $"{Identity.Subproject}.{Identity.ApplicationName}. It cannot be deplyed");
            }
        }
    }
}
