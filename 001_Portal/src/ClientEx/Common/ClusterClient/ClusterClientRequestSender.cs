/*
 * Sends one request through a cluster client that is built once in the constructor, and turns
 * every outcome into a result object instead of an exception. Successful cluster results go to the
 * response handler together with the caller's factory and mapper. Each failure status becomes
 * ServiceUnavailable or UnknownError through the same factory, with a log entry for all of them
 * except ReplicasNotFound.
 */
using System;
using System.Threading.Tasks;
using Portal.Common;
using Vostok.Clusterclient.Core;
using Vostok.Clusterclient.Core.Model;
using Vostok.Clusterclient.Core.Strategies;
using Vostok.Commons.Time;
using Vostok.Logging.Abstractions;

namespace Portal.ClientEx.Common.ClusterClient
{
    internal class ClusterClientRequestSender : IClusterClientRequestSender
    {
        /// <summary>
        /// No-op setup used when the caller gives no override, so the factory always receives a
        /// delegate it can invoke.
        /// </summary>
        private static readonly ClusterClientSetup NoOverride = _ => { };
        private readonly IClusterClient clusterClient;
        private readonly TimeSpan defaultTimeout;
        private readonly ILog log;
        private readonly IServiceResponseHandler responseHandler;

        public ClusterClientRequestSender(
            IClusterClientFactory clusterClientFactory,
            IServiceResponseHandler responseHandler,
            TimeSpan defaultTimeout,
            ILog statisticsLog,
            ClusterClientSetup configOverride = null)
        {
            log = statisticsLog;
            this.responseHandler = responseHandler;
            this.defaultTimeout = defaultTimeout;
            clusterClient = clusterClientFactory.InitializeClusterClient(statisticsLog, configOverride ?? NoOverride);
        }

        public async Task<TResult> SendAsync<TResult>(
            Request request,
            IRequestStrategy requestStrategy,
            IResultFactory<TResult> resultFactory,
            IResponseMapper<TResult> mapper,
            ILog localLog,
            TimeSpan? timeout)
            where TResult : OperationResult
        {
            try
            {
                // The budget starts at the given timeout, or at the default one when that is null,
                // and it is read right away as the time the cluster client may spend.
                var budget = TimeBudget.StartNew(timeout ?? defaultTimeout);
                // Falls back to the statistics log passed to the constructor.
                localLog = localLog ?? log;
                var queryResult = await clusterClient.SendAsync(request, budget.Remaining, requestStrategy)
                    .ConfigureAwait(false);

                switch (queryResult.Status)
                {
                    case ClusterResultStatus.Success:
                        return responseHandler.CreateResult(queryResult.Response, resultFactory, mapper);
                    // No replicas to send to: reported as unavailable without logging.
                    case ClusterResultStatus.ReplicasNotFound:
                        return resultFactory.CreateError(OperationStatus.ServiceUnavailable);
                    case ClusterResultStatus.TimeExpired:
                        LogTimeExpired(budget, localLog);
                        return resultFactory.CreateError(OperationStatus.ServiceUnavailable);
                    // These three statuses are logged and also reported as unavailable.
                    case ClusterResultStatus.ReplicasExhausted:
                    case ClusterResultStatus.UnexpectedException:
                    case ClusterResultStatus.Throttled:
                        LogManageableRequestFailure(queryResult, localLog);
                        return resultFactory.CreateError(OperationStatus.ServiceUnavailable);
                    // Any other status logs the response code and becomes an unknown error.
                    default:
                        LogUnexpectedRequestResult(queryResult.Response.Code, localLog);
                        return resultFactory.CreateError(OperationStatus.UnknownError);
                }
            }
            catch (Exception e)
            {
                // Exceptions from sending, from the response handler or from the mapper all end
                // here, so the returned task does not fault for them.
                LogUnexpectedException(e, localLog);
                return resultFactory.CreateError(OperationStatus.UnknownError);
            }
        }

        private void LogManageableRequestFailure(ClusterResult result, ILog log)
        {
            log.Error("Http request ended with status '{status}'.", result.Status);
        }

        private static void LogUnexpectedRequestResult(ResponseCode statusCode, ILog log)
        {
            log.Error("Http request ended with totally unexpected status '{statusCode}'.", statusCode);
        }

        private static void LogTimeExpired(TimeBudget budget, ILog log)
        {
            // Logs the full budget, not the time left.
            log.Error("Available time ({budget}) has expired.", budget.Total);
        }

        private static void LogUnexpectedException(Exception error, ILog log)
        {
            log.Error("Unexpected error: " + error);
        }
    }
}
