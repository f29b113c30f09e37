// Own assembly TelnoVik.Talk.Focus, which the first commit does not hold; written from its caller (part 054).
using System.Net.Http.Json;
using System.Text.Json;
using Microsoft.Extensions.Configuration;
using TelnoVik.Talk.Focus.Models;

namespace TelnoVik.Talk.Focus.Client;

/// <summary>
/// Asks the Focus API (section "Focus": Url, ApiKey) for requisites by INN: GET {Url}/api3/req?key=..&amp;inn=..
/// answers an array of records.
/// </summary>
public class FocusClient : IFocusClient
{
    private static readonly JsonSerializerOptions JsonOptions = new() {PropertyNameCaseInsensitive = true};
    private readonly HttpClient _httpClient = new();
    private readonly string _url;
    private readonly string _apiKey;

    public FocusClient(IConfiguration configuration)
    {
        _url = configuration["Focus:Url"]?.TrimEnd('/');
        _apiKey = configuration["Focus:ApiKey"];
    }

    public async Task<Requisites> GetRequisitesByInn(string inn)
    {
        var uri = $"{_url}/api3/req?key={Uri.EscapeDataString(_apiKey ?? "")}&inn={Uri.EscapeDataString(inn)}";
        var records = await _httpClient.GetFromJsonAsync<Requisites[]>(uri, JsonOptions);
        return records?.FirstOrDefault(x => x.Inn == inn);
    }
}
