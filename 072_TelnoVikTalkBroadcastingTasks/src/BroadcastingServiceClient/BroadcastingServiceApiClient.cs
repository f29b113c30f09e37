// Own code missing from the first commit (assembly TelnoVik.Talk.BroadcastingService.Client): only what 072 calls.
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;

namespace TelnoVik.Talk.BroadcastingService.Client;

public interface IBroadcastingServiceApiClient
{
    Task MarkArtifactsAsLoaded(string taskId);
}

/// <summary>
/// HTTP client of the broadcasting service; its address is the "BroadcastingService:Url" setting.
/// </summary>
public class BroadcastingServiceApiClient : IBroadcastingServiceApiClient
{
    private readonly HttpClient _httpClient;

    public BroadcastingServiceApiClient(IConfiguration configuration)
    {
        _httpClient = new HttpClient { BaseAddress = new Uri(configuration["BroadcastingService:Url"] ?? "http://127.0.0.1/") };
    }

    public async Task MarkArtifactsAsLoaded(string taskId)
    {
        using var response = await _httpClient.PostAsync($"api/tasks/{Uri.EscapeDataString(taskId)}/artifacts/loaded", null);
        response.EnsureSuccessStatusCode();
    }
}

public class BroadcastingClientModule : Backyard.Modules.IModule
{
    public void ConfigureDependencies(IServiceCollection dependencies)
    {
        dependencies.AddSingleton<IBroadcastingServiceApiClient, BroadcastingServiceApiClient>();
    }
}
