/*
 * Holds a predicate call and a list variable for an Any node. It reports the predicate's variables
 * first, including those found in a matching function body, and then the list variable's.
 */
using System.Collections.Generic;
using System.Linq;

namespace Kontur.Forms.PropertiesCollector.Mechanics.Dto.Operations
{
    internal class AnyOperation : OperationBase
    {
        public AnyOperation(CallOperation predicate, VarOperation list) : base(OperationType.Any)
        {
            Predicate = predicate;
            List = list;
        }

        public CallOperation Predicate { get; }
        public VarOperation List { get; }

        public override IEnumerable<string> GetDirectlyUsedVariables(IPropertySet propertySet)
        {
            return Predicate.GetDirectlyUsedVariables(propertySet).Concat(List.GetDirectlyUsedVariables(propertySet));
        }
    }
}
