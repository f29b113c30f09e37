/*
 * Caches one portal session for a login and password and returns its session id. The first
 * GetSession starts a password login inside a Lazy task, so concurrent callers share one request.
 * Later calls check the session's age and either start a new login or start a refresh.
 * InvalidateSession drops the cached task, so the next GetSession logs in again.
 */
using Microsoft.Extensions.Logging;
using Portal.Auth;
using Portal.Common;

namespace TelnoVik.Talk.GarroRia.Services;

public class PortalSessionProvider : IPortalSessionProvider
{
    public PortalSessionProvider(IPortalClientFactory portalClientFactory,
                                 ILogger<PortalSessionProvider> logger,
                                 string login,
                                 string password)
    {
        _login = login;
        _password = password;
        _logger = logger;
        _portalClient = portalClientFactory.CreateServiceClient();
        InvalidateSession();
    }

    public async Task<string?> GetSession()
    {
        EnsureNeedUpdateSession();

        // A failed login leaves a faulted task, which each later call rethrows until
        // InvalidateSession replaces it.
        return (await _sessionResponseTask!.Value).Sid;
    }

    public void InvalidateSession()
    {
        _sessionResponseTask = new Lazy<Task<SessionResponse>>(() => Task.Run(GetSessionResponse));
        _sessionCreateDateTime = null;
    }

    private void EnsureNeedUpdateSession()
    {
        if (!_sessionCreateDateTime.HasValue)
            return;

        // Example: for a session created or last refreshed at day 0, calls after day 1 start a
        // refresh and calls after day 15 start a new login. A successful refresh resets the clock
        // to day 0.
        if (_sessionCreateDateTime.Value.Add(_sessionLifeTime) < DateTime.Now)
        {
            InvalidateSession();
            return;
        }

        // The refresh task is not awaited, so GetSession returns the current session id without
        // waiting for the refresh to finish.
        if (_sessionCreateDateTime.Value.Add(_refreshSessionInterval) < DateTime.Now)
            RefreshSession();
    }

    private async Task RefreshSession()
    {
        // The flag lets only one refresh run at a time; calls that find it already set return at
        // once.
        if (Interlocked.CompareExchange(ref _updateSessionTask, 1, 0) == 0)
            try
            {
                var sessionResponse = await _sessionResponseTask!.Value;
                (await _portalClient.Auth.RefreshSession(new RefreshSessionRequest(sessionResponse.Sid, sessionResponse.RefreshToken))).EnsureSuccess();
                _sessionCreateDateTime = DateTime.Now;
            }
            catch (PortalClientException exp) when (exp.ServiceResponseCode is 403 or 404)
            {
                // A 403 or 404 drops the session, so the next call logs in again. Any other error
                // keeps the old session, and a later call retries the refresh.
                _logger.LogError(exp, "Не удалось выполнить обновление портальной сессии. {errorMessage}", exp.Message);
                InvalidateSession();
            }
            catch (Exception exp)
            {
                _logger.LogError(exp, "Не удалось выполнить обновление портальной сессии. {errorMessage}", exp.Message);
            }
            finally
            {
                _updateSessionTask = 0; // Release the lock
            }
    }

    private async Task<SessionResponse> GetSessionResponse()
    {
        var response = await _portalClient.Auth.AuthByPassAsync2(new AuthByPassRequest(_login, _password));
        response.EnsureSuccess();
        _sessionCreateDateTime = DateTime.Now;
        return response.Response!;
    }

    private readonly ILogger<PortalSessionProvider> _logger;
    private readonly string _login;
    private readonly string _password;
    private readonly IPortalClient _portalClient;
    private readonly TimeSpan _refreshSessionInterval = TimeSpan.FromDays(1);
    private readonly TimeSpan _sessionLifeTime = TimeSpan.FromDays(1) * 15;
    private DateTime? _sessionCreateDateTime;
    private Lazy<Task<SessionResponse>>? _sessionResponseTask;
    private volatile int _updateSessionTask;
}
