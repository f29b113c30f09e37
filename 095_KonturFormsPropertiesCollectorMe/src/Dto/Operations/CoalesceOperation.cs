/*
 * Holds the operand list of a coalesce node. It reports every operand's variables in order,
 * whichever operand would supply the value, because variable lookup evaluates nothing.
 */
using System.Collections.Generic;
using System.Linq;

namespace Kontur.Forms.PropertiesCollector.Mechanics.Dto.Operations
{
    internal class CoalesceOperation : OperationBase
    {
        public CoalesceOperation(List<IOperation> operands) : base(OperationType.Coalesce)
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
