/*
 * Holds the executor's settings for reaching Docker hosts: client certificate and password,
 * recorder image, extra hosts, network, and the volume label and directory, which have defaults.
 */
using TelnoVik.Talk.Common.CodeAnalyzers.Abstractions;

namespace TelnoVik.Talk.Broadcasting.Executors.Configuration
{
    public class ExecutorConfiguration
    {
        public string DockerCertificate { get; init; }
        public string DockerCertificatePassword { get; init; }
        /// <summary>
        /// Only the recorder image can change after construction; every other property is
        /// init-only.
        /// </summary>
        [AllowMutable]
        public string DockerRecorderImage { get; set; }
        public string ExtraHosts { get; init; }
        public string NetworkName { get; init; }
        public string VolumeLabel { get; init; } = "talk_mcu";
        public string VolumeDir { get; init; } = "/var/lib/docker/volumes/";
    }
}
