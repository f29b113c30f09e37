/*
 * Immutable description of one aggregate: its function name, the field holding the accumulated
 * value, the method that combines the accumulated and current values in the default emitter, and a
 * path prefix.
 */
using System.Reflection;

namespace Kontur.Forms.PropertiesCollector.Mechanics.Compile.Emitters.Dto
{
    internal class AggrInfo
    {
        public string AggrFunc { get; }    
        public FieldInfo Field { get; }
        public MethodInfo Method { get; }
        public string Prefix { get; }

        public AggrInfo(string aggrFunc, FieldInfo field, MethodInfo method, string prefix)
        {
            this.AggrFunc = aggrFunc;
            Field = field;
            Method = method;
            Prefix = prefix;
        }
    }
}
