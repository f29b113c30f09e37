/*
 * Activates a code for a billing account through the billing HTTP API and turns the outcome into a
 * BillingResponse. Activate builds a POST request with the account and code in the query string
 * and adds the portal key through SetAuthHeaders. It reads the error body only when
 * IsJsonMediaType confirms a JSON content type. Sending failures are logged and rethrown, not
 * wrapped.
 */
using System;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Net.Http.Json;
using System.Text.Json;
using System.Text.Json.Serialization;
using System.Threading;
using System.Threading.Tasks;

using Microsoft.Extensions.Logging;

using TelnoVik.Talk.Billing.Client.Errors;
using TelnoVik.Talk.Billing.Common.Configuration;
using TelnoVik.Talk.GarroRia.Configuration;

namespace TelnoVik.Talk.Billing.Client;

internal class BillingClient : IBillingClient
{
    private const string JsonMediaType = "application/json";
    /// <summary>
    /// Header name that carries the portal API key on each request.
    /// </summary>
    private const string AuthTokenHeader = "x-Auth-CustomToken";

    private readonly BillingConfiguration _billingConfiguration;
    private readonly IHttpClientFactory _clientFactory;
    private readonly ILogger _logger;
    private readonly PortalServiceConfiguration _portalServiceConfiguration;

    public BillingClient(
        BillingConfiguration billingConfiguration,
        PortalServiceConfiguration portalServiceConfiguration,
        IHttpClientFactory clientFactory,
        ILogger<BillingClient> logger)
    {
        _billingConfiguration = billingConfiguration;
        _portalServiceConfiguration = portalServiceConfiguration;
        _clientFactory = clientFactory;
        _logger = logger;
    }

    public async Task<BillingResponse<ActivationCodeError>> Activate(Guid billingAccount, string activationCode)
    {
        // A new named client is created for each call, so the Accept header is added once per
        // instance and does not pile up.
        using var client = _clientFactory.CreateClient("billing");
        client.DefaultRequestHeaders.Accept.Add(new MediaTypeWithQualityHeaderValue(JsonMediaType));
        try
        {
            // The Guid is written in its default hyphenated form, and the code goes into the query
            // exactly as passed.
            using var request = new HttpRequestMessage(HttpMethod.Post, $"{_billingConfiguration.ApiUrl}/codeactivation/activatecode?recipientId={billingAccount}&code={activationCode}");
            SetAuthHeaders(request);
            // CancellationToken.None means callers cannot cancel the request.
            using var responseMessage = await client.SendAsync(request, CancellationToken.None);
            // Any 2xx status counts as success, and the body is not read.
            if (responseMessage.IsSuccessStatusCode)
                return BillingResponse<ActivationCodeError>.CreateSuccessful();
            // On failure, a JSON body becomes an error with IsHasError set to true. A null body, a
            // non-JSON content type or unparsable JSON all end in CreateError() with no error
            // object.
            if (IsJsonMediaType(responseMessage))
            {
                try
                {
                    var error = await responseMessage.Content.ReadFromJsonAsync<ActivationCodeError>();
                    if (error != null)
                        return BillingResponse<ActivationCodeError>.CreateError(error);
                }
                catch (JsonException)
                {
                    var responseString = await responseMessage.Content.ReadAsStringAsync();
                    _logger.LogError("Получен не корректный ответ от BillingClient. StatusCode: {statusCode}, Message {message}", responseMessage.StatusCode, responseString);
                    return BillingResponse<ActivationCodeError>.CreateError();
                }
            }

            _logger.LogError("Получен не корректный ответ от BillingClient. StatusCode: {statusCode}", responseMessage.StatusCode);
            return BillingResponse<ActivationCodeError>.CreateError();
        }
        catch (Exception ex)
        {
            _logger.LogError(ex, "Ошибка при активации кода {activationCode} для ЛС {billingAccount}", activationCode, billingAccount);
            // Exceptions from sending, such as network errors, are logged with the code and
            // account and then rethrown unchanged.
            throw;
        }
    }

    private static bool IsJsonMediaType(HttpResponseMessage httpResponseMessage)
    {
        var contentType = httpResponseMessage.Content.Headers.ContentType;
        // MediaType leaves out parameters, so "application/json; charset=utf-8" matches but
        // "application/problem+json" does not.
        return contentType is not null && contentType.MediaType == JsonMediaType;
    }

    private void SetAuthHeaders(HttpRequestMessage message)
    {
        // TryAddWithoutValidation adds the header without checking its format.
        message.Headers.TryAddWithoutValidation(AuthTokenHeader, _portalServiceConfiguration.PortalApiKey);
    }
}
