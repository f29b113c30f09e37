/*
 * Operation node tagged Or over a list of operands. Used variables are concatenated in operand
 * order with duplicates kept, and an empty list gives none.
 */
using System.Collections.Generic;
using System.Linq;

namespace Kontur.Forms.PropertiesCollector.Mechanics.Dto.Operations
{
    internal class OrOperation : OperationBase
    {
        public OrOperation(List<IOperation> operands)
            : base(OperationType.Or)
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
