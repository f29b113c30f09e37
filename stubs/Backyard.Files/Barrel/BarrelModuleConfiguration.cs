// Stand-in for Backyard.Files.Barrel's settings (Barrel file service client, not served by any registry).
// The stand-in keeps the files itself: Host is the folder (a path or a file:// URI) under which every
// container is a subfolder. SdEnvironmentName, RequestTimeout and the keys are kept as given; a local
// folder needs none of them.
namespace Backyard.Files.Barrel;

public class BarrelModuleConfiguration
{
    public string Host { get; set; }

    public string SdEnvironmentName { get; set; }

    public TimeSpan? RequestTimeout { get; set; }

    public List<ContainerConfiguration> Containers { get; set; } = new List<ContainerConfiguration>();
}

public class ContainerConfiguration
{
    public string ContainerName { get; set; }

    public string ApiKey { get; set; }
}
