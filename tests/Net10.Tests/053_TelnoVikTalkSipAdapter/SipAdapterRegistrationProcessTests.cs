/*
 * Checks that SipAdapterRegistrationProcess keeps trying when resolving its own endpoint throws,
 * and registers in a later round. Local stubs supply the resolver, the adapter context and the
 * registration API, and the test waits on the request that the API stub captures.
 */
using System.Net.Sockets;
using Microsoft.Extensions.Logging.Abstractions;
using TelnoVik.Talk.Client.Common.Entities;
using TelnoVik.Talk.Common.WebRtc;
using TelnoVik.Talk.SipAdapter.Configuration;
using TelnoVik.Talk.SipAdapter.Context;
using TelnoVik.Talk.SipAdapter.Services;
using TelnoVik.Talk.Telephony.RegistrationService.Api.Client;
using TelnoVik.Talk.Telephony.RegistrationService.Api.Configuration;
using TelnoVik.Talk.Telephony.RegistrationService.Domain;
using TelnoVik.Talk.Telephony.RegistrationService.Host.Domain;
using Xunit;

namespace Tests.TelnoVikTalkSipAdapter;

public class SipAdapterRegistrationProcessTests
{
    [Fact]
    public async Task Adapter_is_registered_in_a_later_round_when_the_first_endpoint_resolution_fails()
    {
        var registrationService = new RegistrationService();
        // A one-second interval keeps the retry round after the failure well inside the 10-second
        // wait below.
        var configuration = new SipAdapterConfiguration { HostName = "adapter.local", HttpsPort = 7443, RegistrationIntervalInSeconds = 1 };
        using var process = new SipAdapterRegistrationProcess(configuration, registrationService, new Context(), new FailingOnceResolver(),
                                                              NullLogger<SipAdapterRegistrationProcess>.Instance);

        // The registration is awaited separately below, with a 10-second limit, so a process that
        // never retries fails the test instead of hanging it.
        await process.Start();

        Assert.Equal("https://adapter.local:7443", (await registrationService.Registered.Task.WaitAsync(TimeSpan.FromSeconds(10))).EndPoint);
    }

    private class FailingOnceResolver : INetworkEndpointResolver
    {
        /// <summary>
        /// Counts calls; the post-increment compares the old value, so only the first call sees 0.
        /// </summary>
        private int _calls;

        /// <summary>
        /// The first call throws a SocketException with TryAgain, and every later call returns the
        /// fallback host name unchanged.
        /// </summary>
        public ValueTask<string> ResolveIpOrHostNameEndpoint(string fallbackIpOrHostName) =>
            _calls++ == 0 ? throw new SocketException((int)SocketError.TryAgain) : ValueTask.FromResult(fallbackIpOrHostName);
    }

    private class Context : ISipAdapterContext
    {
        public string ApiKey => "adapter-key";
    }

    /// <summary>
    /// Serves as both the factory and the client: Create returns this same instance, so the process
    /// always talks to this object. Every method other than RegisterSipAdapter throws
    /// NotSupportedException, so any call to one of them fails the test.
    /// </summary>
    private class RegistrationService : IRegistrationServiceApiClientFactory, IRegistrationServiceApiClient
    {
        public TaskCompletionSource<RegisterSipAdapterRequest> Registered { get; } = new();

        public Task<TalkApiResponse> RegisterSipAdapter(RegisterSipAdapterRequest request)
        {
            // TrySetResult keeps the first request and ignores any request from a later round.
            Registered.TrySetResult(request);
            return Task.FromResult(new TalkApiResponse { IsSuccessful = true });
        }

        public IRegistrationServiceApiClient Create(string apiKey, SipCallDebugConfig sipCallDebugConfig = null) => this;
        public IRegistrationServiceApiClient CreateWithInternalApiKey(string apiKey) => this;
        public Task<TalkApiResponse<CreateIncomingSipCallResponse>> CreateIncomingSipCall(CreateIncomingSipCallRequest request) => throw new NotSupportedException();
        public Task<TalkApiResponse<FindUserResponse>> FindUserByInnerPhone(string innerPhone) => throw new NotSupportedException();
        public Task<TalkApiResponse> CreateOutgoingCall(CreateOutgoingCallRequest request) => throw new NotSupportedException();
        public Task<TalkApiResponse> CancelSipCall(string talkSipCallId) => throw new NotSupportedException();
        public Task<TalkApiResponse> RejectSipCall(string talkSipCallId) => throw new NotSupportedException();
        public Task<TalkApiResponse<CallsStatuesResult>> GetStatuses(string[] talkSipCallIds) => throw new NotSupportedException();
        public Task<TalkApiResponse> AnswerSipCall(string talkSipCallId) => throw new NotSupportedException();
    }
}
