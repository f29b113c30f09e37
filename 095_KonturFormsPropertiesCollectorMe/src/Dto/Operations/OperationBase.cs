/*
 * Common base for operation nodes. Each subclass passes its OperationType tag to the constructor,
 * which fixes it for the object's lifetime, and implements its own variable collection.
 */
using System.Collections.Generic;

namespace Kontur.Forms.PropertiesCollector.Mechanics.Dto.Operations
{
    internal abstract class OperationBase : IOperation
    {
        public abstract IEnumerable<string> GetDirectlyUsedVariables(IPropertySet propertySet);

        protected OperationBase(OperationType operationType)
        {
            OperationType = operationType;
        }

        public OperationType OperationType { get; }
    }
}
