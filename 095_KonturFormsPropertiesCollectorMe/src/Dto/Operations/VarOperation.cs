/*
 * Operation node tagged Var that names one variable, with a ValueType, a Match that defaults to an
 * empty string and an AggrFunc that defaults to null. It reports exactly its Name, whatever Match,
 * AggrFunc or propertySet hold.
 */
using System.Collections.Generic;

using Kontur.Forms.PropertiesCollector.Mechanics.Dto.Auxiliary;

namespace Kontur.Forms.PropertiesCollector.Mechanics.Dto.Operations
{
    internal class VarOperation : OperationBase
    {
        public VarOperation(string name, ValueType type, string match = "", string aggrFunc = null)
            : base(OperationType.Var)
        {
            Name = name;
            Type = type;
            Match = match;
            AggrFunc = aggrFunc;
        }

        public string Name { get; }
        public ValueType Type { get; }
        public string AggrFunc { get; }
        public string Match { get; }

        public override IEnumerable<string> GetDirectlyUsedVariables(IPropertySet propertySet)
        {
            return new[] {Name};
        }
    }
}
