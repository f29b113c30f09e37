/*
 * Wraps the Docker remote API for container, volume, image and stats operations on hosts addressed
 * by URI. Each public method first gets the client for its host address from a shared cache, which
 * creates it once with optional certificate credentials. Several calls use a token linked to the
 * caller's that also expires after a fixed sixty seconds; volume creation, waiting, image and
 * stats calls pass the caller's token directly. Known Docker conflict and not-found answers become
 * false or null results rather than exceptions. Disposing the runtime disposes every cached
 * client.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.IO;
using System.Linq;
using System.Net;
using System.Threading;
using System.Threading.Tasks;
using Docker.DotNet;
using Docker.DotNet.Models;
using Docker.DotNet.X509;
using Microsoft.Extensions.Logging;
using TelnoVik.Talk.Broadcasting.Executors.Certificates;
using TelnoVik.Talk.Broadcasting.Executors.Configuration;

namespace TelnoVik.Talk.Broadcasting.Executors.Docker
{
    public class DockerRuntime : IDockerRuntime, IDisposable
    {
        public DockerRuntime(ExecutorConfiguration config, ILogger<DockerRuntime> logger)
        {
            _config = config;
            _logger = logger;
        }

        public async Task<ContainerListResponse[]> GetContainers(string hostAddress, IDictionary<string, IDictionary<string, bool>> filters = null, CancellationToken cancellationToken = default)
        {
            var client = GetOrCreateClient(hostAddress);
            // A null filter becomes an empty dictionary, so the request carries no filters and
            // Docker lists with its own defaults.
            var response = await client.Containers.ListContainersAsync(new ContainersListParameters {Filters = filters ?? new Dictionary<string, IDictionary<string, bool>>()}, GetToken(cancellationToken));
            return response.ToArray();
        }

        public async Task<bool> CreateVolume(string hostAddress, string volume, IEnumerable<KeyValuePair<string, string>> labels, CancellationToken token = default)
        {
            var client = GetOrCreateClient(hostAddress);
            try
            {
                await client.Volumes.CreateAsync(new VolumesCreateParameters
                {
                    Labels = labels.ToDictionary(),
                    Name = volume
                }, token);

                return true;
            }
            catch (DockerApiException exc)
            {
                // A 409 Conflict from Docker is reported as false instead of an exception; any
                // other API error is rethrown to the caller.
                if (exc.StatusCode == HttpStatusCode.Conflict)
                    return false;
                throw;
            }
        }

        public async Task<SystemInfoResponse> GetHostSystemInfo(string hostAddress, CancellationToken cancellationToken = default)
        {
            var client = GetOrCreateClient(hostAddress);
            return await client.System.GetSystemInfoAsync(GetToken(cancellationToken));
        }

        public async Task<VolumesListResponse> GetRecordingVolumes(string hostAddress, ImmutableDictionary<string, bool> labels, bool includeInuse = false, CancellationToken cancellationToken = default)
        {
            var client = GetOrCreateClient(hostAddress);
            // Values under one filter key are alternatives, so names matching either 'audio' or
            // 'video' qualify; the label and dangling filters added below narrow that set further.
            var parameters = new Dictionary<string, IDictionary<string, bool>>
            {
                {"name", new Dictionary<string, bool> {{"audio", true}, {"video", true}}}
            };
            // A null or empty label set adds no label filter at all.
            if (labels != null && labels.Count > 0)
                parameters.Add("label", labels);
            // Unless in-use volumes are requested, only dangling volumes, those no container
            // references, are listed.
            if (!includeInuse)
                parameters.Add("dangling", new Dictionary<string, bool> {{"true", true}});
            _logger.LogInformation("Вызов DockerRuntime.Volumes.ListAsync");
            var returnValue = await client.Volumes.ListAsync(new VolumesListParameters {Filters = parameters}, GetToken(cancellationToken));
            _logger.LogInformation("DockerRuntime.Volumes.ListAsync вернул {volumeCount} volume-ов", returnValue.Volumes.Count);
            // Docker may return no warnings list, so it is checked before enumerating.
            if (returnValue.Warnings != null)
                foreach (var warning in returnValue.Warnings)
                    _logger.LogInformation("DockerRuntime.Volumes.ListAsync вернул предупреждение {warning}", warning);
            return returnValue;
        }

        public async Task<VolumeResponse> GetVolume(string hostAddress, string volumeName, CancellationToken token = default)
        {
            var client = GetOrCreateClient(hostAddress);
            try
            {
                return await client.Volumes.InspectAsync(volumeName, GetToken(token));
            }
            catch (DockerApiException exc)
            {
                // Both 404 and 409 make the volume count as absent, and the caller gets null.
                if (exc.StatusCode == HttpStatusCode.NotFound || exc.StatusCode == HttpStatusCode.Conflict)
                    return null;
                throw;
            }
        }

        public async Task<bool> RemoveVolume(string hostAddress, string volume, CancellationToken cancellationToken = default)
        {
            var client = GetOrCreateClient(hostAddress);
            try
            {
                // The second argument asks Docker to force the removal.
                await client.Volumes.RemoveAsync(volume, true, GetToken(cancellationToken));
                return true;
            }
            catch (DockerApiException exc)
            {
                // Not found or 409 Conflict yields false; other API errors are rethrown.
                if (exc.StatusCode == HttpStatusCode.NotFound || exc.StatusCode == HttpStatusCode.Conflict)
                    return false;
                throw;
            }
        }

        /// <summary>
        /// Returns the container's wait result, or exit code 0 when the container no longer exists.
        /// After any other error it logs a warning and tries again, until the caller's token is
        /// cancelled. Without the sixty-second token, the wait can last as long as the container
        /// runs.
        /// </summary>
        public async Task<ContainerWaitResponse> WaitContainerToStop(string hostAddress, string containerId, CancellationToken cancellationToken = default)
        {
            var client = GetOrCreateClient(hostAddress);
            _logger.LogDebug("Wait to stop container {containerId}", containerId);

            while (!cancellationToken.IsCancellationRequested)
            {
                try
                {
                    return await client.Containers.WaitContainerAsync(containerId, cancellationToken);
                }
                catch (DockerContainerNotFoundException)
                {
                    _logger.LogDebug("Container {containerId} was stopped", containerId);
                    // A container that is already gone is reported as stopped with exit code 0.
                    return new ContainerWaitResponse {StatusCode = 0};
                }
                catch (DockerApiException exc)
                {
                    // A plain 404 API error is treated the same as the not-found exception above.
                    if (exc.StatusCode == HttpStatusCode.NotFound)
                    {
                        _logger.LogDebug("Container {containerId} was stopped", containerId);
                        return new ContainerWaitResponse {StatusCode = 0};
                    }

                    _logger.LogWarning(exc, "При ожидании завершения остановки контейнера {containerId} возникла ошибка", containerId);
                }
                catch (TaskCanceledException)
                {
                    // Cancellation during the wait ends the loop with a null result.
                    return null;
                }
                catch (Exception exc)
                {
                    _logger.LogWarning(exc, "При ожидании завершения остановки контейнера {containerId} возникла ошибка", containerId);
                }
            }

            // Reached when the token is already cancelled before an attempt starts.
            return null;
        }

        public async Task<ImagesListResponse[]> GetRecordingImages(string hostAddress, string defaultImage, CancellationToken token = default)
        {
            var client = GetOrCreateClient(hostAddress);
            _logger.LogDebug("Вызов DockerRuntime.Images.ListImagesAsync");
            var exists = new Dictionary<string, IDictionary<string, bool>>
            {
                {"reference", new Dictionary<string, bool> {{defaultImage, true}}}
            };
            // The reference filter keeps only images matching the given name; All also includes
            // intermediate images.
            var returnValue = await client.Images.ListImagesAsync(new ImagesListParameters {All = true, Filters = exists}, token);
            _logger.LogDebug("DockerRuntime.Images.ListImagesAsync вернул {imageCount} image-ов", returnValue.Count);
            return returnValue.ToArray();
        }

        public async Task<bool> RemoveImage(string hostAddress, string name, CancellationToken token = default)
        {
            var client = GetOrCreateClient(hostAddress);
            _logger.LogDebug("Вызов DockerRuntime.Images.DeleteImageAsync");
            // Deletion is forced; true means Docker returned at least one entry describing
            // untagged or deleted items.
            return (await client.Images.DeleteImageAsync(name, new ImageDeleteParameters {Force = true}, token)).Any();
        }

        /// <summary>
        /// Streams stats into the progress collector until it has resultsCount samples. If the
        /// stream ends early, it waits a second and streams again, up to three attempts, keeping
        /// samples across attempts. Example: resultsCount 5, the first stream yields 2 samples and
        /// ends, the second yields 3 more, and the fifth sample cancels the stream.
        /// </summary>
        public async Task<ContainerStatsResponse[]> GetContainerStats(string hostAddress, string containerId, int resultsCount, CancellationToken cancellationToken = default)
        {
            var client = GetOrCreateClient(hostAddress);
            var p = new ContainerStatsParameters {Stream = true};
            using var progress = new StatsProgress(resultsCount, cancellationToken);
            try
            {
                var count = 0;
                // Stops when the collector's token fires (enough samples or caller cancellation)
                // or after the third attempt.
                while (!progress.CancellationToken.IsCancellationRequested && count < 3)
                {
                    await client.Containers.GetContainerStatsAsync(containerId, p, progress, progress.CancellationToken);
                    _logger.LogInformation("Будет сделана повторная попытка получения статистики по контейнеру {containerId}", containerId);
                    // The delay uses the caller's token, so cancelling during the pause also ends
                    // collection.
                    await Task.Delay(1000, cancellationToken);
                    count++;
                }
            }
            catch (TaskCanceledException)
            {
                // обычная отмена. на этот случай вернем то, что удалось получить
            }

            // Samples are in arrival order and may number fewer than resultsCount.
            return progress.GetStats();
        }

        /// <summary>
        /// Creates the container and then starts it, each step with its own sixty-second token, and
        /// returns the new container's ID.
        /// </summary>
        public async Task<string> RunContainer(string hostAddress, CreateContainerParameters parameters, CancellationToken cancellationToken = default)
        {
            var client = GetOrCreateClient(hostAddress);
            try
            {
                _logger.LogInformation("try to create container {containerName}", parameters.Name);
                var response = await client.Containers.CreateContainerAsync(parameters, GetToken(cancellationToken));
                _logger.LogInformation("try to start container {containerName} {containerId}", parameters.Name, response.ID);
                // No start parameters are passed, so the container starts with its creation
                // settings.
                await client.Containers.StartContainerAsync(response.ID, null, GetToken(cancellationToken));
                _logger.LogInformation("container {containerName} {containerId} started", parameters.Name, response.ID);
                return response.ID;
            }
            catch (DockerImageNotFoundException)
            {
                // A missing image is rethrown without the error log below.
                throw;
            }
            catch (Exception e)
            {
                _logger.LogError(e, "error during {containerName} creating/starting", parameters.Name);
                throw;
            }
        }

        /// <summary>
        /// The token fires when the caller's does or sixty seconds after this call, whichever comes
        /// first. For example, a caller token that never cancels still stops the Docker call at 60
        /// s. Each call creates a new linked source.
        /// </summary>
        private CancellationToken GetToken(CancellationToken cancellationToken)
        {
            var cancellationTokenSource = CancellationTokenSource.CreateLinkedTokenSource(cancellationToken);
            cancellationTokenSource.CancelAfter(_timeout);

            return cancellationTokenSource.Token;
        }

        private DockerClient GetOrCreateClient(string hostAddress) => _dockerClients.GetOrAdd(hostAddress, host =>
                                                                  {
                                                                      CertificateCredentials credentials = null;
                                                                      if (!string.IsNullOrEmpty(_config.DockerCertificate))
                                                                      {
                                                                          // The certificate comes through the helper's cache,
                                                                          // so all hosts share the same client certificate.
                                                                          var rawCert = CertificateHelpers.CachedGetCertificate(_config.DockerCertificate);
                                                                          // An empty certificate fails client creation, and no
                                                                          // client is cached, so the next call tries again.
                                                                          if (rawCert.Length == 0)
                                                                              throw new InvalidDataException("Invalid docker certificate path: " + _config.DockerCertificate);

                                                                          credentials = new CertificateCredentials(new System.Security.Cryptography.X509Certificates.X509Certificate2(rawCert, _config.DockerCertificatePassword));
                                                                      }

                                                                      // The client itself has no timeout; time limits come
                                                                      // only from the tokens each call passes.
                                                                      var dockerClient = new DockerClientConfiguration(new Uri(host), credentials, Timeout.InfiniteTimeSpan)
                                                                          .CreateClient();
                                                                      return dockerClient;
                                                                  });

        public void Dispose()
        {
            // Disposes each client created through the cache, so the runtime must not be used
            // after this.
            foreach (var client in _dockerClients.Values)
                client?.Dispose();
        }

        private readonly ExecutorConfiguration _config;
        private readonly ILogger<DockerRuntime> _logger;
        /// <summary>
        /// The limit GetToken applies to each Docker call it wraps.
        /// </summary>
        private readonly TimeSpan _timeout = TimeSpan.FromSeconds(60);
        /// <summary>
        /// Case-insensitive keys make addresses that differ only in letter case map to one client.
        /// </summary>
        private readonly ConcurrentDictionary<string, DockerClient> _dockerClients = new(StringComparer.InvariantCultureIgnoreCase);
    }
}
