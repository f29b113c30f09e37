using System;
using System.Threading.Tasks;
using Vostok.Clusterclient.Core.Model;
using Vostok.Clusterclient.Core.Modules;
using Vostok.Clusterclient.Core.Strategies;

namespace Portal.ClientEx.Common.ClusterClient
{
    /// <summary>
    /// Overrides the request strategy of every request
    /// as a short way of passing custom strategy to the cluster client
    /// </summary>
    internal class EnforceRequestStrategyModule : IRequestModule
    {
        private readonly IRequestStrategy requestStrategy;

        public EnforceRequestStrategyModule(IRequestStrategy requestStrategy)
        {
            this.requestStrategy = requestStrategy;
        }

        /// <summary>
        /// Replaces the strategy on every request passing through, whatever strategy the caller
        /// set.
        /// </summary>
        public async Task<ClusterResult> ExecuteAsync(IRequestContext context, Func<IRequestContext, Task<ClusterResult>> next)
        {
            context.Parameters = context.Parameters.WithStrategy(requestStrategy);
            // The strategy is set before calling next so that later modules and the sender see it.
            var result = await next(context).ConfigureAwait(false);
            
            return result;
        }
    }
}
