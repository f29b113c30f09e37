/*
 * Operation node tagged Multiply over a list of operands. Used variables are concatenated in
 * operand order without removing duplicates, so operands a and a give ["a", "a"].
 */
using System.Collections.Generic;
using System.Linq;

namespace Kontur.Forms.PropertiesCollector.Mechanics.Dto.Operations
{
    internal class MultiplyOperation : OperationBase
    {
        public MultiplyOperation(List<IOperation> operands)
            : base(OperationType.Multiply)
        {
            Operands = operands;
        }

        public List<IOperation> Operands { get; }

        public override IEnumerable<string> GetDirectlyUsedVariables(IPropertySet propertySet)
        {
            return Operands.SelectMany(o => o.GetDirectlyUsedVariables(propertySet));
        }
    }
}
