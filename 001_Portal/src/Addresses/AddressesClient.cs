using Portal.ClientEx.Addresses;
using Portal.ClientEx.Common.ClusterClient;
using Portal.ClientEx.Common.PortalClient;
using Portal.Common;
using Portal.DataModel;
using System;
using System.Threading.Tasks;
using JetBrains.Annotations;
using Vostok.Logging.Abstractions;

namespace Portal.Addresses
{
    /// <summary>
    /// Клиент Портального сервиса по предоставлению адресов
    /// </summary>
    [PublicAPI]
    public class AddressesClient : IAddressesCilent
    {
        private readonly IAddressesRequestsFactory factory;
        private readonly IClusterClientRequestSender sender;
        private readonly ILog log;

        /// <summary>
        /// Internal, so instances come only from portal code that supplies the settings and the
        /// cluster factory.
        /// </summary>
        internal AddressesClient(
            ClientSettings settings, IClusterClientFactory clusterClientFactory)
        {
            if (settings == null)
                throw new ArgumentNullException(nameof(settings));

            // The log comes from settings and is passed on for every request.
            log = settings.VostokLog;

            // Request building, including authorization from AuthProvider, is left to the factory.
            factory = new AddressesRequestFactory(settings.AuthProvider);

            // Responses are interpreted by the Addresses-specific handler. Underlying client
            // settings are optional and apply only when present.
            sender = new ClusterClientRequestSender(clusterClientFactory,
                ServiceResponseHandlerFactory.HandlerFor(ServiceType.Addresses),
                settings.DefaultTimeout,
                log,
                settings.UnderlyingClientSettings?.ToClusterClientSetup());
        }

        /// <summary>
        /// Запрос списка стран
        /// </summary>
        /// <param name="request">Объект с параметрами запроса</param>
        /// <param name="timeout"> Таймаут операции. </param>
        /// <returns>Результат операции</returns>
        public Task<OperationResult<Country[]>> GetCountriesAsync(CountriesRequest request,
            TimeSpan? timeout = null)
        {
            var req = factory.CountriesRequest(request);
            // The Forking3 strategy is used for lookups.
            return sender.SendAsync<Country[]>(req, RequestStrategy.Forking3, log, timeout);
        }
        
        /// <summary>
        /// Suggests addresses under an optional parent FIAS id that start with the given prefix.
        /// </summary>
        public Task<OperationResult<Address[]>> SuggestByFiasAsync(SuggestByFiasRequest request,
            TimeSpan? timeout = null)
        {
            var req = factory.SuggestByFiasRequest(request);
            return sender.SendAsync<Address[]>(req, RequestStrategy.Forking3, log, timeout);
        }

        /// <summary>
        /// Запрос, проверяющий адрес на корректность
        /// </summary>
        /// <param name="request">Объект с параметрами запроса</param>
        /// <param name="timeout"> Таймаут операции. </param>
        /// <returns>Результат операции</returns>
        public Task<OperationResult<VerificationResult>> VerifyAsync(VerificationRequest request, TimeSpan? timeout = null)
        {
            var req = factory.VerificationRequest(request);
            return sender.SendAsync<VerificationResult>(req, RequestStrategy.Forking3, log, timeout);
        }

        /// <summary>
        /// Пачка запросов, проверяющих набор адресов на корректность
        /// </summary>
        /// <param name="request">Объект с параметрами запроса</param>
        /// <param name="timeout"> Таймаут операции. </param>
        /// <returns>Результат операции</returns>
        public Task<OperationResult<VerificationResult[]>> VerifyPackAsync(VerificationPackRequest request,
            TimeSpan? timeout = null)
        {
            var req = factory.VerificationPackRequest(request);
            return sender.SendAsync<VerificationResult[]>(req, RequestStrategy.Forking3, log, timeout);
        }

        /// <summary>
        /// Запрос строки с адресом по AOId
        /// </summary>
        /// <param name="aoid">AOId адреса, чей текст выводится</param>
        /// <param name="timeout"> Таймаут операции. </param>
        /// <returns>Результат операции</returns>
        public Task<OperationResult<Address>> DecodeByAoIdAsync(Guid aoid, TimeSpan? timeout = null)
        {
            var req = factory.DecodeByAoIdRequest(aoid);
            return sender.SendAsync<Address>(req, RequestStrategy.Forking3, log, timeout);
        }

        /// <summary>
        /// Запрос строки с адресом по FIAS
        /// </summary>
        /// <param name="request">Объект с параметрами запроса</param>
        /// <param name="timeout"> Таймаут операции. </param>
        /// <returns>Результат операции</returns>
        public Task<OperationResult<Address>> DecodeByFiasAsync(DecodeByFiasRequest request,
            TimeSpan? timeout = null)
        {
            var req = factory.DecodeByFiasRequest(request);
            return sender.SendAsync<Address>(req, RequestStrategy.Forking3, log, timeout);
        }

        /// <summary>
        /// Пачка запросов строк с адресами по FIAS
        /// </summary>
        /// <param name="request">Объект с параметрами запроса</param>
        /// <param name="timeout"> Таймаут операции. </param>
        /// <returns>Результат операции</returns>
        public Task<OperationResult<Address[]>> DecodeByFiasPackAsync(DecodeByFiasPackRequest request, TimeSpan? timeout = null)
        {
            var req = factory.DecodeByFiasPackRequest(request);
            return sender.SendAsync<Address[]>(req, RequestStrategy.Forking3, log, timeout);
        }

        /// <summary>
        /// Запрос ФИАС кода адреса
        /// </summary>
        /// <param name="request">Объект с параметрами запроса</param>
        /// <param name="timeout"> Таймаут операции. </param>
        /// <returns>Результат операции</returns>
        public Task<OperationResult<ResolveResult>> ResolveAsync(ResolveRequest request, TimeSpan? timeout = null)
        {
            var req = factory.ResolveRequest(request);
            // Resolve calls use Forking2 rather than the Forking3 used for other calls.
            return sender.SendAsync<ResolveResult>(req, RequestStrategy.Forking2, log, timeout);
        }

        /// <summary>
        /// Пачка запросов ФИАС кодов для набора адресов
        /// </summary>
        /// <param name="request">Объект с параметрами запроса</param>
        /// <param name="timeout"> Таймаут операции. </param>
        /// <returns>Результат операции</returns>
        public Task<OperationResult<ResolveResult[]>> ResolvePackAsync(ResolvePackRequest request,
            TimeSpan? timeout = null)
        {
            var req = factory.ResolvePackRequest(request);
            // Uses Forking2 like the single ResolveAsync.
            return sender.SendAsync<ResolveResult[]>(req, RequestStrategy.Forking2, log, timeout);
        }
    }
}
