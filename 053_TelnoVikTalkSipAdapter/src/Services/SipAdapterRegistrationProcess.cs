/*
 * Keeps this adapter registered with the registration service by re-sending a registration request
 * at a fixed interval. Start creates the cancellation source and launches the loop. Dispose
 * cancels that source, and the loop exits at its next check. The request carries an identifier
 * created once per instance and an endpoint built from the configured host name.
 */
using Microsoft.Extensions.Logging;

using TelnoVik.Talk.Common.WebRtc;
using TelnoVik.Talk.SipAdapter.Configuration;
using TelnoVik.Talk.SipAdapter.Context;
using TelnoVik.Talk.SipAdapter.Extensions;
using TelnoVik.Talk.Telephony.RegistrationService.Api.Client;
using TelnoVik.Talk.Telephony.RegistrationService.Host.Domain;

namespace TelnoVik.Talk.SipAdapter.Services;

public class SipAdapterRegistrationProcess : ISipAdapterRegistrationProcess
{
    /// <summary>
    /// The client uses the context API key. The configured interval in seconds becomes the pause
    /// between registration rounds.
    /// </summary>
    public SipAdapterRegistrationProcess(
        SipAdapterConfiguration sipAdapterConfiguration,
        IRegistrationServiceApiClientFactory registrationServiceApiClientFactory,
        ISipAdapterContext sipAdapterContext,
        INetworkEndpointResolver endpointResolver,
        ILogger<SipAdapterRegistrationProcess> logger)
    {
        _sipAdapterConfiguration = sipAdapterConfiguration;
        _endpointResolver = endpointResolver;
        _logger = logger;

        _registrationServiceClient = registrationServiceApiClientFactory.Create(sipAdapterContext.ApiKey);

        _registrationInterval = TimeSpan.FromSeconds(sipAdapterConfiguration.RegistrationIntervalInSeconds);
    }

    public void Dispose()
    {
        _cancellationTokenSource?.Cancel();
    }

    /// <summary>
    /// The cancellation source is created before the loop starts, because the loop reads it on its
    /// first check. Dispose before Start cancels nothing.
    /// </summary>
    public async Task Start()
    {
        _cancellationTokenSource = new CancellationTokenSource();
        _registrationTask = Task.Factory.StartNew(RegistrationLoop, TaskCreationOptions.LongRunning);
    }

    private async Task RegistrationLoop()
    {
        // The endpoint is resolved once, in the first round whose resolution does not fail; if the
        // address changes later, it is not picked up until restart.
        RegisterSipAdapterRequest? request = null;
        // Cancellation is checked only here. The delay below does not take the token, so stopping
        // can take up to one full interval.
        while (!_cancellationTokenSource.IsCancellationRequested)
        {
            try
            {
                // If resolving the endpoint throws, the request stays null. The catch below logs
                // the error, and the next round tries to resolve again.
                if (request is null)
                {
                    var endpointUrl = await _endpointResolver.ResolveIpOrHostNameEndpoint(_sipAdapterConfiguration.HostName);
                    request = new RegisterSipAdapterRequest
                    {
                        ExternalId = _serviceId,
                        EndPoint = _sipAdapterConfiguration.EndPoint(endpointUrl),
                    };
                }

                var result = await _registrationServiceClient.RegisterSipAdapter(request);
                if (result.IsSuccessful)
                {
                    // ReSharper disable once MethodHasAsyncOverload
                    _logger.LogInformation("Сервис зарегистрирован с идентификатором {externalId} и адресом {endPoint}", request.ExternalId, request.EndPoint);
                }
                else
                {
                    // The service's error message is preferred. The transport status message is
                    // used when no error body is present.
                    var message = result.Error?.ErrorMessage ?? result.StatusMessage;
                    // ReSharper disable once MethodHasAsyncOverload
                    _logger.LogError("Возникла ошибка при регистрации сервиса {externalId} c адресом  {endPoint}. Ошибка: {errorMessage}", request.ExternalId, request.EndPoint, message);
                }
            }
            catch (Exception ex)
            {
                _logger.LogError(ex, "Ошибка при регистрации сервиса");
            }

            await Task.Delay(_registrationInterval);
        }
    }

    private readonly SipAdapterConfiguration _sipAdapterConfiguration;
    private readonly INetworkEndpointResolver _endpointResolver;
    private readonly ILogger<SipAdapterRegistrationProcess> _logger;
    private readonly TimeSpan _registrationInterval;
    /// <summary>
    /// A fresh identifier per instance means each restart registers as a different adapter.
    /// </summary>
    private readonly string _serviceId = Guid.NewGuid().ToString();
    private readonly IRegistrationServiceApiClient _registrationServiceClient;
    private CancellationTokenSource? _cancellationTokenSource;
    private Task? _registrationTask;
}
