/*
 * Shorthand overloads of SendAsync that fill in the result factory and, unless the caller gives
 * one, the response mapper with shared singleton instances.
 */
using System;
using System.Threading.Tasks;
using Portal.Common;
using Vostok.Clusterclient.Core.Model;
using Vostok.Clusterclient.Core.Strategies;
using Vostok.Logging.Abstractions;

namespace Portal.ClientEx.Common.ClusterClient
{
    internal static class IClusterClientRequestSenderExtensions
    {
        /// <summary>
        /// Gives a plain OperationResult with no typed response.
        /// </summary>
        public static Task<OperationResult> SendAsync(
            this IClusterClientRequestSender sender,
            Request request,
            IRequestStrategy strategy = null,
            ILog log = null,
            TimeSpan? timeout = null)
        {
            // A null log and a null timeout are passed through; ClusterClientRequestSender then
            // uses its statistics log and its default timeout.
            return sender.SendAsync(request, strategy, OperationResultFactory.Instance, SuccessfulResponseMapper.Instance, log,
                timeout);
        }

        public static Task<OperationResult<TResponse>> SendAsync<TResponse>(
            this IClusterClientRequestSender sender,
            Request request,
            IRequestStrategy strategy = null,
            ILog log = null,
            TimeSpan? timeout = null)
        {
            return sender.SendAsync(request, strategy, OperationResultFactory<TResponse>.Instance,
                SuccessfulResponseMapper<TResponse>.Instance,
                log, timeout);
        }

        /// <summary>
        /// For responses that need custom mapping: only the factory is fixed here, and every other
        /// argument must be given.
        /// </summary>
        public static Task<OperationResult<TResponse>> SendAsync<TResponse>(
            this IClusterClientRequestSender sender,
            Request request,
            IRequestStrategy strategy,
            IResponseMapper<OperationResult<TResponse>> mapper,
            ILog log,
            TimeSpan? timeout)
        {
            return sender.SendAsync(request, strategy, OperationResultFactory<TResponse>.Instance, mapper,
                log, timeout);
        }
    }
}
