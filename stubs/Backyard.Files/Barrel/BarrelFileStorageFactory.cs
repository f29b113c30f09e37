// Stand-in for Backyard.Files.Barrel.BarrelFileStorageFactory (not served by any registry): gives the storage
// of one configured container.
using Microsoft.Extensions.Options;

namespace Backyard.Files.Barrel;

public class BarrelFileStorageFactory
{
    public BarrelFileStorageFactory(IOptions<BarrelModuleConfiguration> options)
    {
        _configuration = options.Value;
    }

    public IFileStorage GetStorage(string containerName)
    {
        if (string.IsNullOrEmpty(_configuration.Host))
            throw new InvalidOperationException("Barrel Host (the storage folder) is not set");
        if (_configuration.Containers?.Any(c => c.ContainerName == containerName) != true)
            throw new ArgumentException($"Container '{containerName}' is not configured", nameof(containerName));

        var root = Uri.TryCreate(_configuration.Host, UriKind.Absolute, out var uri) && uri.IsFile ? uri.LocalPath : _configuration.Host;
        return new BarrelFileStorage(Path.Combine(root, containerName));
    }

    private readonly BarrelModuleConfiguration _configuration;
}
