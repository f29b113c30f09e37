/*
 * Operation node tagged JsonExcept with a source operation and an elements-to-remove operation.
 * Its used variables are the source's followed by those of ElementsToRemove, with duplicates kept,
 * so both operations must be non-null.
 */
using System.Collections.Generic;
using System.Linq;

namespace Kontur.Forms.PropertiesCollector.Mechanics.Dto.Operations
{
    internal class JsonExceptOperation : OperationBase
    {
        public JsonExceptOperation(IOperation source, IOperation elementsToRemove)
            : base(OperationType.JsonExcept)
        {
            Source = source;
            ElementsToRemove = elementsToRemove;
        }

        public IOperation ElementsToRemove { get; }
        public IOperation Source { get; }

        public override IEnumerable<string> GetDirectlyUsedVariables(IPropertySet propertySet)
        {
            return Source.GetDirectlyUsedVariables(propertySet).Concat(ElementsToRemove.GetDirectlyUsedVariables(propertySet));
        }
    }
}
