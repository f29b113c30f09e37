/*
 * Holds, for one path prefix, reflected methods of a generated context type: count-and-aggregate,
 * clear, force-calculate, end-cooldown and count-start-increment; all are set once in the
 * constructor.
 */
using System.Reflection;

namespace Kontur.Forms.PropertiesCollector.Mechanics.Compile.Emitters.Dto
{
    internal class ContextMethodInfo
    {
        /// <summary>
        /// The count-and-aggregate method is the second parameter and the count-start method the
        /// last, an order that differs from the property order.
        /// </summary>
        public ContextMethodInfo(string prefix, MethodInfo countAndAggregateMethod, MethodInfo clearMethod, MethodInfo forceCalculatePropertiesMethod, MethodInfo endCooldownMethod, MethodInfo countIncStartMethod)
        {
            Prefix = prefix;
            CountAndAggregateMethod = countAndAggregateMethod;
            ClearMethod = clearMethod;
            ForceCalculatePropertiesMethod = forceCalculatePropertiesMethod;
            EndCooldownMethod = endCooldownMethod;
            CountIncStartMethod = countIncStartMethod;
        }

        public string Prefix { get; }
        public MethodInfo ClearMethod { get; }
        public MethodInfo ForceCalculatePropertiesMethod { get; }
        public MethodInfo EndCooldownMethod { get; }
        public MethodInfo CountAndAggregateMethod { get; }
        public MethodInfo CountIncStartMethod { get; }
    }
}
