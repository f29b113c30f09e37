/*
 * Applies a digits mode to a target operation. The mode is kept on the node but plays no part in
 * variable lookup, which returns the target's variables unchanged.
 */
using System.Collections.Generic;
using Kontur.Forms.PropertiesCollector.Mechanics.Parse.OperationsParsers;

namespace Kontur.Forms.PropertiesCollector.Mechanics.Dto.Operations
{
    internal class DigitsOperation : OperationBase
    {
        public DigitsOperation(IOperation target, DigitsMode mode) : base(OperationType.Digits)
        {
            Mode = mode;
            Target = target;
        }

        public DigitsMode Mode { get; }
        public IOperation Target { get; }

        public override IEnumerable<string> GetDirectlyUsedVariables(IPropertySet propertySet)
        {
            return Target.GetDirectlyUsedVariables(propertySet);
        }
    }
}
