/*
 * Gets a checkout token from the international store over HTTP. GetInternationalPayToken builds a
 * fresh client from the factory with the configured base address and API key headers. It posts the
 * user and account data as camelCase JSON and returns the token from the JSON reply. A non-success
 * status or an empty body raises ExternalServiceErrorException, while network errors from the post
 * pass through uncaught.
 */
using System.Net.Http.Json;
using System.Text;
using System.Text.Json;

using Microsoft.Extensions.Logging;

using TelnoVik.Talk.Common.Exceptions;
using TelnoVik.Talk.Platform.Billing.Configuration;

namespace TelnoVik.Talk.Platform.Billing.Client;

public class InternationalStoreClient : IInternationalStoreClient
{
    private readonly IHttpClientFactory _httpClientFactory;
    private readonly InternationalStoreConfiguration _storeConfiguration;

    private readonly JsonSerializerOptions _jsonSerializerOptions = new()
    {
        PropertyNamingPolicy = JsonNamingPolicy.CamelCase
    };

    public InternationalStoreClient(IHttpClientFactory httpClientFactory, InternationalStoreConfiguration storeConfiguration)
    {
        _httpClientFactory = httpClientFactory;
        _storeConfiguration = storeConfiguration;
    }
    
    public async Task<Guid> GetInternationalPayToken(string domainUrl, string billingAccount, string userId, string email, string mobilePhone, string fullname)
    {
        using var client = CreateHttpClient();

        // billingAccount is sent as recipientId and mobilePhone as phone, because the request
        // record names its fields that way.
        var content = JsonSerializer.Serialize(new CreateTokenRequest(domainUrl, billingAccount, userId, email, mobilePhone, fullname), _jsonSerializerOptions);
        using var request = new StringContent(content,
            Encoding.UTF8,
            "application/json");

        // The relative path is resolved against ApiUrl, so a path in ApiUrl keeps its last segment
        // only if it ends with a slash.
        var response = await client.PostAsync("webhook/talk-checkout-token", request);
        if (!response.IsSuccessStatusCode)
        {
            throw new ExternalServiceErrorException("Ошибка при создании токена оплаты", LogLevel.Error, "Ошибка при создании токена оплаты {statusCode}, {billingAccount}", response.StatusCode, billingAccount);
        }

        // ReadFromJsonAsync uses web defaults, so property matching is case-insensitive and a
        // camelCase checkoutToken fills CheckoutToken.
        var responseBody = await response.Content.ReadFromJsonAsync<CreateTokenResponse>();
        if (responseBody == null)
            throw new ExternalServiceErrorException("Ошибка при создании токена оплаты", LogLevel.Error, "Ошибка при создании токена оплаты {billingAccount}", billingAccount);

        return responseBody.CheckoutToken;
    }

    private HttpClient CreateHttpClient()
    {
        var client = _httpClientFactory.CreateClient();

        client.BaseAddress = new Uri(_storeConfiguration.ApiUrl);
        client.DefaultRequestHeaders.Add("Accept", "application/json");
        client.DefaultRequestHeaders.Add("apiKey", _storeConfiguration.ApiKey);

        return client;
    }
    
    private record CreateTokenResponse(Guid CheckoutToken);
    
    private record CreateTokenRequest(string DomainUrl, string RecipientId, string UserId, string Email, string Phone, string Fullname);
}
