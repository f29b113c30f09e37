/*
 * Operation node tagged Pad with width, padding-character and target operations, plus a ValueType
 * and a PadOperationKind. Only the three operations feed variable collection.
 */
using System.Collections.Generic;
using System.Linq;

using Kontur.Forms.PropertiesCollector.Mechanics.Dto.Auxiliary;

namespace Kontur.Forms.PropertiesCollector.Mechanics.Dto.Operations
{
    internal class PadOperation : OperationBase
    {
        public PadOperation(IOperation totalWidth, IOperation paddingChar, IOperation target, ValueType type, PadOperationKind kind)
            : base(OperationType.Pad)
        {
            TotalWidth = totalWidth;
            PaddingChar = paddingChar;
            Target = target;
            Type = type;
            Kind = kind;
        }

        public IOperation TotalWidth { get; }
        public IOperation PaddingChar { get; }
        public IOperation Target { get; }

        public ValueType Type { get; }
        public PadOperationKind Kind { get; }

        public override IEnumerable<string> GetDirectlyUsedVariables(IPropertySet propertySet)
        {
            // Variables come in the order TotalWidth, PaddingChar, Target, with duplicates kept.
            // All three are dereferenced, so none may be null.
            return TotalWidth.GetDirectlyUsedVariables(propertySet).Concat(PaddingChar.GetDirectlyUsedVariables(propertySet))
                    .Concat(Target.GetDirectlyUsedVariables(propertySet));
        }
    }
}
