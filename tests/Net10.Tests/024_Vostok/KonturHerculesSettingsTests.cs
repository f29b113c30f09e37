/*
 * Checks that the settings provider reads its values from a file under the cluster config local
 * folder and reads that file again on each call. A first call with an explicit client sees the
 * multiplier 5 and a default minimum weight of 0. After the file is rewritten, a second call
 * without a client sees 7 and 0.25.
 */
using System;
using System.IO;
using Vostok.ClusterConfig.Client;
using Vostok.Telemetry.Kontur.Configuration;
using Xunit;

namespace Tests.VostokTelemetry
{
    public class KonturHerculesSettingsTests
    {
        [Fact]
        public void Hercules_settings_come_from_the_cluster_config_folder_and_are_read_again_on_each_call()
        {
            var folder = Path.Combine(Path.GetTempPath(), "cc-" + Guid.NewGuid().ToString("N"));
            var file = Path.Combine(folder, "vostok", "hercules");
            Directory.CreateDirectory(Path.GetDirectoryName(file));
            File.WriteAllText(file, "BoostLocalDatacenterMultiplier = 5\n");
            var client = new ClusterConfigClient(new ClusterConfigClientSettings {LocalFolder = folder});
            try
            {
            var first = KonturHerculesSettingsProvider.Get(clusterConfigClient: client);

            Assert.Equal(5d, first.BoostLocalDatacenterMultiplier);
            Assert.Equal(0d, first.MinimumWeightForBoostingLocalDatacenter);

            File.WriteAllText(file, "BoostLocalDatacenterMultiplier = 7\nMinimumWeightForBoostingLocalDatacenter = 0.25\n");
            // No client is passed here, yet the rewritten values appear, so the client given in
            // the first call is kept for later calls.
            var second = KonturHerculesSettingsProvider.Get();

            Assert.Equal(7d, second.BoostLocalDatacenterMultiplier);
            Assert.Equal(0.25, second.MinimumWeightForBoostingLocalDatacenter);
            }
            finally
            {
                // The temporary folder is removed recursively even when an assertion fails.
                Directory.Delete(folder, true);
            }
        }
    }
}
