/*
 * Operation node tagged Substring with Start, Length and Target operations, all of which must be
 * non-null. Used variables are listed Start first, then Length, then Target, so the target's names
 * come last.
 */
using System.Collections.Generic;
using System.Linq;

namespace Kontur.Forms.PropertiesCollector.Mechanics.Dto.Operations
{
    internal class SubstringOperation : OperationBase
    {
        public SubstringOperation(IOperation start, IOperation length, IOperation target)
            : base(OperationType.Substring)
        {
            Start = start;
            Length = length;
            Target = target;
        }

        public IOperation Start { get; }
        public IOperation Length { get; }
        public IOperation Target { get; }

        public override IEnumerable<string> GetDirectlyUsedVariables(IPropertySet propertySet)
        {
            return Start.GetDirectlyUsedVariables(propertySet).Concat(Length.GetDirectlyUsedVariables(propertySet))
                    .Concat(Target.GetDirectlyUsedVariables(propertySet));
        }
    }
}
