/*
 * Maps an aggregate function name to its IL emitter: only "first" has a dedicated emitter, shared
 * across calls; any other name, compared case-sensitively, gets a new DefaultAggrEmitter.
 */
using System.Collections.Generic;


namespace Kontur.Forms.PropertiesCollector.Mechanics.Compile.Emitters.Aggr
{
    internal class AggrFuncFactory : IAggrFuncFactory
    {
        public IAggrEmitter Get(string aggrFunc)
        {
            if (!aggrTypeToEmitter.ContainsKey(aggrFunc))
            {
                return new DefaultAggrEmitter();
            }

            return aggrTypeToEmitter[aggrFunc];
        }

        private readonly Dictionary<string, IAggrEmitter> aggrTypeToEmitter = new Dictionary<string, IAggrEmitter>
        {
            { "first", new FirstAggrEmitter() }
        };
    }
}
