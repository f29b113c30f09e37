/*
 * Activates a billing code on a billing account through the provisioning API client and maps its
 * reply to a BillingResponse. A success maps to a successful response. A failure carrying all
 * error fields maps to an error with an ActivationCodeError. Any other failure is logged and
 * returned as an error without details. Exceptions from the call are logged with the code and
 * account, then rethrown.
 */
using Microsoft.Extensions.Logging;
using Vostok.Logging.Abstractions;

using TelnoVik.Talk.GarroRia;
using TelnoVik.Talk.GarroRia.Configuration;
using TelnoVik.Talk.Platform.Billing.Client.Errors;

using ProvisioningApi = TelnoVik.Billy.Billing.ProvisioningApi;

namespace TelnoVik.Talk.Platform.Billing.Client;

internal class BillingClient : IBillingClient
{
    private readonly Microsoft.Extensions.Logging.ILogger _logger;
    private readonly ProvisioningApi.Client.IBillingCodeActivationApiClient _client;

    public BillingClient(PortalServiceConfiguration portalServiceConfiguration, ILogger<BillingClient> logger)
    {
        _logger = logger;
        // PortalApiKey must parse as a Guid or construction throws FormatException; the API client
        // logs through this logger via the Vostok adapter.
        _client = ProvisioningApi.Client.BillingCodeActivationApiClientFactory.Instance.CreateInternal(new Guid(portalServiceConfiguration.PortalApiKey), VostokLoggerAdapter.Wrap(logger));
    }

    public async Task<BillingResponse<ActivationCodeError>> Activate(Guid billingAccount, string activationCode)
    {
        try
        {
            var response = await _client.ActivateCodeAsync(billingAccount, activationCode);
            if (response.IsSuccess)
                return BillingResponse<ActivationCodeError>.CreateSuccessful();

            var error = response.Error;
            if (error is { Code: not null, ActivationCodeStatus: not null, Message: not null, RecipientId: not null })
                return BillingResponse<ActivationCodeError>.CreateError(new ActivationCodeError
                {
                    Code = error.Code,
                    CodeStatus = error.ActivationCodeStatus,
                    Message = error.Message,
                    RecipientId = error.RecipientId.ToString()
                });

            _logger.LogError("Получен не корректный ответ от BillingClient");
            return BillingResponse<ActivationCodeError>.CreateError();
        }
        catch (Exception e)
        {
            _logger.LogError(e, "Ошибка при активации кода {activationCode} для ЛС {billingAccount}", activationCode, billingAccount);
            throw;
        }
    }
}
