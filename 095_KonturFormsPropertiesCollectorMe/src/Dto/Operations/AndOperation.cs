/*
 * Represents an AND node over a list of operand operations. Its variable lookup lists each
 * operand's variables in operand order and keeps any repeated names.
 */
using System.Collections.Generic;
using System.Linq;

namespace Kontur.Forms.PropertiesCollector.Mechanics.Dto.Operations
{
    internal class AndOperation : OperationBase
    {
        public AndOperation(List<IOperation> operands) : base(OperationType.And)
        {
            Operands = operands;
        }

        public List<IOperation> Operands { get; }

        public override IEnumerable<string> GetDirectlyUsedVariables(IPropertySet propertySet)
        {
            return Operands.SelectMany(x => x.GetDirectlyUsedVariables(propertySet));
        }
    }
}
