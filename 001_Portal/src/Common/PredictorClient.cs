/*
 * Client for the Predictor service that looks up users and accounts by an X.509 certificate. Each
 * lookup builds a POST request carrying the certificate's raw bytes and sends it with the Forking3
 * strategy. A call-specific mapper reads a 200 response, and every other response goes to the
 * Predictor handler chosen in the constructor. Byte-array overloads only wrap the bytes in a
 * certificate and delegate to the certificate overloads.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using X509Certificate = System.Security.Cryptography.X509Certificates.X509Certificate2;
using Portal.ClientEx.Common.ClusterClient;
using Portal.ClientEx.Common.PortalClient;
using Portal.DataModel.Predictor;
using Vostok.Clusterclient.Core;
using Vostok.Logging.Abstractions;

namespace Portal.Common
{
    /// <summary>
    /// Клиент сервиса Predictor
    /// </summary>
    public class PredictorClient : IPredictorClient
    {
        private readonly ILog log;
        private readonly IClusterClientRequestSender sender;
        private readonly PredictorRequestFactory factory;

        internal PredictorClient(ClientSettings settings, IClusterClientFactory clusterClientFactory)
        {
            // A null settings, or settings without a VostokLog, throws ArgumentNullException
            // naming settings before any other field is set.
            this.log = settings?.VostokLog ?? throw new ArgumentNullException(nameof(settings));

            factory = new PredictorRequestFactory(settings.AuthProvider);
            // The sender owns the cluster client, the default timeout and error handling; the
            // Predictor handler from ServiceResponseHandlerFactory decides how non-200 responses
            // become results.
            sender = new ClusterClientRequestSender(
                clusterClientFactory,
                ServiceResponseHandlerFactory.HandlerFor(ServiceType.Predictor),
                settings.DefaultTimeout,
                this.log,
                settings.UnderlyingClientSettings?.ToClusterClientSetup());
        }

        /// <inheritdoc />
        public Task<OperationResult<AbonentAndUserHolder>> FindUser(byte[] certBytes, TimeSpan? timeout = null)
        {
            // The bytes are parsed into a certificate here, before any task exists, so malformed
            // bytes throw straight from the call rather than producing a failed task.
            return FindUser(new X509Certificate(certBytes), timeout);
        }

        /// <inheritdoc />
        public Task<OperationResult<AbonentAndUserHolder>> FindUser(X509Certificate cert, TimeSpan? timeout = null)
        {
            // The mapper splits a 200 body into account and user identifiers, and errors are built
            // by the typed factory.
            return sender.SendAsync(
                factory.FindUser(cert), RequestStrategy.Forking3, OperationResultFactory<AbonentAndUserHolder>.Instance,
                new PredictorResponseMapper<AbonentAndUserHolder>(), log, timeout);
        }

        /// <inheritdoc />
        [Obsolete("This method is obsolete. Use FindUsers instead.")]
        public Task<OperationResult<IList<UserSearchHeuristicResult>>> FindUsers(byte[] certBytes,
            TimeSpan? timeout = null)
        {
            // The obsolete overloads pass the service name "Legacy", which is also the request
            // factory's default.
            return FindUsers(new X509Certificate(certBytes), "Legacy", timeout);
        }

        /// <inheritdoc />
        [Obsolete("This method is obsolete. Use FindUsers instead.")]
        public Task<OperationResult<IList<UserSearchHeuristicResult>>> FindUsers(X509Certificate cert,
            TimeSpan? timeout = null)
        {
            return FindUsers(cert, "Legacy", timeout);
        }

        /// <inheritdoc />
        public Task<OperationResult<IList<UserSearchHeuristicResult>>> FindUsers(byte[] certBytes, string service,
            TimeSpan? timeout = null)
        {
            return FindUsers(new X509Certificate(certBytes), service, timeout);
        }

        /// <inheritdoc />
        public Task<OperationResult<IList<UserSearchHeuristicResult>>> FindUsers(X509Certificate cert, string service,
            TimeSpan? timeout = null)
        {
            // The service name travels as a query parameter, and a 200 body is read as a JSON list
            // of heuristic matches.
            return sender.SendAsync(
                factory.FindUsers(cert, service), RequestStrategy.Forking3,
                OperationResultFactory<IList<UserSearchHeuristicResult>>.Instance,
                new PredictorUserSearchHeuristicMapper(), log, timeout);
        }

        /// <inheritdoc />
        public Task<OperationResult<Guid>> FindAbon(byte[] certBytes, TimeSpan? timeout = null)
        {
            return FindAbon(new X509Certificate(certBytes), timeout);
        }

        /// <inheritdoc />
        public Task<OperationResult<Guid>> FindAbon(X509Certificate cert, TimeSpan? timeout = null)
        {
            // A 200 body is parsed as a single Guid identifying the account.
            return sender.SendAsync(
                factory.FindAbonent(cert), RequestStrategy.Forking3,
                OperationResultFactory<Guid>.Instance, new PredictorResponseMapper<Guid>(), log, timeout);
        }
    }
}
