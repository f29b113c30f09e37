// Core contracts of the Portal clients that the first commit uses but does not hold, written from
// their callers and implementations in this part.
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Vostok.Clusterclient.Core;
using Vostok.Clusterclient.Core.Model;
using Vostok.Clusterclient.Core.Strategies;
using Vostok.Clusterclient.Core.Topology;
using Vostok.Logging.Abstractions;

namespace Portal.Common
{
    /// <summary>Общий статус операции.</summary>
    public enum OperationStatus
    {
        /// <summary>
        /// Success is the first member, so its value is 0 and a default OperationStatus reads as
        /// Success.
        /// </summary>
        Success,
        ServiceError,
        ServiceUnavailable,
        IncorrectArguments,
        UnknownError
    }

    /// <summary>The Portal services a client is built for; each gets its own cluster client.</summary>
    public enum ServiceType
    {
        Requisites,
        Certificates,
        BillingAccounts,
        Auth,
        Authorizator,
        Permissions,
        Addresses,
        Fias,
        ApiKeyResolver,
        Predictor,
        Events,
        Sessions,
        Cerberus,
        Invites,
        Enigma,
        Heracles,
        EnigmaProxy
    }

    public enum AuthenticationProviderType
    {
        WithoutSessionId,
        WithSessionId
    }

    /// <summary>
    /// Type gives which of the two AuthenticationProviderType values this provider is, alongside
    /// getters for an API key and a session id.
    /// </summary>
    public interface IAuthenticationProvider
    {
        AuthenticationProviderType Type { get; }

        string GetApiKey();

        string GetSessionId();
    }

    public interface IClusterClientFactory
    {
        /// <summary>
        /// Builds an IClusterClient from a log and a ClusterClientSetup, the Vostok delegate that
        /// edits a cluster client's configuration, here passed as an override.
        /// </summary>
        IClusterClient InitializeClusterClient(ILog log, ClusterClientSetup configOverride);
    }

    public interface IValdavoClusterProvider : IClusterProvider
    {
        string ServiceName { get; }
    }

    /// <summary>
    /// The out modifier makes the factory covariant, so a factory of a derived result type can
    /// stand in where a factory of a base type is expected.
    /// </summary>
    public interface IResultFactory<out TResult>
    {
        TResult CreateServiceError(int responseCode, ErrorStatus errorStatus, IList<string> errorMessages);

        /// <summary>
        /// responseCode is nullable and optional, so an error can be built with no HTTP status at
        /// all.
        /// </summary>
        TResult CreateError(OperationStatus status, int? responseCode = null);
    }

    public interface IResponseMapper<out TResult>
    {
        bool CanMap(Response response);

        TResult Map(Response response);
    }

    public interface IServiceResponseHandler
    {
        /// <summary>
        /// The handler receives both the result factory and the mapper, so it can return either an
        /// error built by the factory or a result mapped from the response.
        /// </summary>
        TResult CreateResult<TResult>(Response response, IResultFactory<TResult> resultFactory, IResponseMapper<TResult> mapper)
            where TResult : OperationResult;
    }

    public interface IClusterClientRequestSender
    {
        /// <summary>
        /// Takes everything one call needs: the request, the Vostok request strategy, the result
        /// factory and mapper, the log and an optional timeout.
        /// </summary>
        Task<TResult> SendAsync<TResult>(
            Request request,
            IRequestStrategy requestStrategy,
            IResultFactory<TResult> resultFactory,
            IResponseMapper<TResult> mapper,
            ILog log,
            TimeSpan? timeout)
            where TResult : OperationResult;
    }
}

namespace Portal.ClientEx.Common.ClusterClient
{
    public interface ITopologyNameClusterProvider
    {
        string TopologyName { get; }
    }
}

namespace Portal.ClientEx.Common.Caching
{
    internal interface ICacheValueFactory<TKey, TValue>
    {
        Task<CacheFactoryResult<TValue>> CreateAsync(TKey key);
    }

    internal interface IDelayProvider
    {
        Task Delay(TimeSpan duration, CancellationToken cancellationToken);
    }
}

namespace Portal.ClientEx.Common.Authentication
{
    internal interface ITimeService
    {
        DateTime GetCurrentUtcTime();
    }
}
