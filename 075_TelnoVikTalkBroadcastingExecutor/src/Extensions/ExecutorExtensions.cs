/*
 * Builds the Docker HostConfig that every container builder uses: shared memory, auto-removal,
 * optional extra hosts and network, and a CPU quota when limiting is on.
 */
using System;
using System.Linq;

using Docker.DotNet.Models;

namespace TelnoVik.Talk.Broadcasting.Executors.Extensions
{
    public static class ExecutorExtensions
    {
        public static HostConfig CreateHostConfig(bool limitCpu = true, int cpus = 4, string? extraHosts = null, string? networkName = null)
        {
            var hostConfig = new HostConfig
                {
                    ShmSize = 2147483648,
                    AutoRemove = true,
                };

            if (!string.IsNullOrEmpty(extraHosts))
            {
                // Entries are split on commas, trimmed, and blanks are dropped, so "a, ,b" yields
                // two entries.
                hostConfig.ExtraHosts = extraHosts.Split(',')
                                                  .Select(h => h.Trim())
                                                  .Where(h => h.Length > 0)
                                                  .ToList();
            }

            if (!string.IsNullOrEmpty(networkName))
            {
                hostConfig.NetworkMode = networkName;
            }

            if (!limitCpu)
            {
                return hostConfig;
            }

            hostConfig.CPUPeriod = 100_000; // default value
            // The quota is cpus times the period, with cpus below 1 raised to 1. For example, 4
            // gives 400000, which is four CPUs.
            hostConfig.CPUQuota = Math.Max(cpus, 1) * 100_000; // multiplier for using cpus
            return hostConfig;
        }
    }
}
