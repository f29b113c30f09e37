/*
 * Operation node tagged JsonEnumerable over a list of target operations, with a JsonEnumerableType
 * and an IgnoreNulls flag that variable collection ignores. Used variables are every target's, in
 * list order, and an empty list gives none.
 */
using System.Collections.Generic;
using System.Linq;

namespace Kontur.Forms.PropertiesCollector.Mechanics.Dto.Operations
{
    internal class JsonEnumerableOperation : OperationBase
    {
        public JsonEnumerableOperation(List<IOperation> targets, JsonEnumerableType type, bool ignoreNulls)
            : base(OperationType.JsonEnumerable)
        {
            Targets = targets;
            Type = type;
            IgnoreNulls = ignoreNulls;
        }

        public List<IOperation> Targets { get; }
        public JsonEnumerableType Type { get; }
        public bool IgnoreNulls { get; }

        public override IEnumerable<string> GetDirectlyUsedVariables(IPropertySet propertySet)
        {
            return Targets.SelectMany(t => t.GetDirectlyUsedVariables(propertySet));
        }
    }
}
