/*
 * Operation node tagged Round that wraps a target with a fixed integer FractionalDigits. Because
 * the digit count is a plain int rather than an operation, only Target contributes used variables.
 */
using System.Collections.Generic;

namespace Kontur.Forms.PropertiesCollector.Mechanics.Dto.Operations
{
    internal class RoundOperation : OperationBase
    {
        public RoundOperation(IOperation target, int fractionalDigits)
            : base(OperationType.Round)
        {
            Target = target;
            FractionalDigits = fractionalDigits;
        }

        public IOperation Target { get; }
        public int FractionalDigits { get; }

        public override IEnumerable<string> GetDirectlyUsedVariables(IPropertySet propertySet)
        {
            return Target.GetDirectlyUsedVariables(propertySet);
        }
    }
}
