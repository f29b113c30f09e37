/*
 * Declares the Docker operations the executor runs against a host given by its address, covering
 * containers, volumes, images, host info and stats.
 */
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Threading;
using System.Threading.Tasks;
using Docker.DotNet.Models;

namespace TelnoVik.Talk.Broadcasting.Executors.Docker
{
    public interface IDockerRuntime
    {
        /// <summary>
        /// Returns the ID of the container that was created and started.
        /// </summary>
        Task<string> RunContainer(string hostAddress, CreateContainerParameters parameters, CancellationToken token = default);
        /// <summary>
        /// False signals that Docker rejected the volume with a conflict.
        /// </summary>
        Task<bool> CreateVolume(string hostAddress, string volume, IEnumerable<KeyValuePair<string, string>> labels, CancellationToken token = default);
        Task<ContainerListResponse[]> GetContainers(string hostAddress, IDictionary<string, IDictionary<string, bool>> filters = null, CancellationToken token = default);
        /// <summary>
        /// resultsCount is how many stats samples to collect before the stream is stopped.
        /// </summary>
        Task<ContainerStatsResponse[]> GetContainerStats(string hostAddress, string containerId, int resultsCount, CancellationToken token = default);
        Task<SystemInfoResponse> GetHostSystemInfo(string hostAddress, CancellationToken token = default);
        /// <summary>
        /// With no labels, volumes are filtered by name and, unless includeInuse is set, by being
        /// dangling.
        /// </summary>
        Task<VolumesListResponse> GetRecordingVolumes(string hostAddress, ImmutableDictionary<string, bool> labels = null, bool includeInuse = false, CancellationToken token = default);
        /// <summary>
        /// Null means Docker reported the volume as not found or in conflict.
        /// </summary>
        Task<VolumeResponse> GetVolume(string hostAddress, string volumeName, CancellationToken token = default);
        Task<bool> RemoveVolume(string hostAddress, string volume, CancellationToken token = default);
        /// <summary>
        /// A container that is already gone reports exit code 0; a cancelled wait returns null.
        /// </summary>
        Task<ContainerWaitResponse> WaitContainerToStop(string hostAddress, string containerId, CancellationToken token = default);
        Task<ImagesListResponse[]> GetRecordingImages(string hostAddress, string defaultImage, CancellationToken token = default);
        Task<bool> RemoveImage(string hostAddress, string name, CancellationToken token = default);
    }
}
