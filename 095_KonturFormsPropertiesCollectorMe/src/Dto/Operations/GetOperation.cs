/*
 * Operation node tagged Get whose used variables come only from Target, which must be non-null.
 * The Source string is never reported.
 */
using System.Collections.Generic;

namespace Kontur.Forms.PropertiesCollector.Mechanics.Dto.Operations
{
    internal class GetOperation : OperationBase
    {
        public GetOperation(string source, IOperation target)
            : base(OperationType.Get)
        {
            Source = source;
            Target = target;
        }

        public string Source { get; }
        public IOperation Target { get; }

        public override IEnumerable<string> GetDirectlyUsedVariables(IPropertySet propertySet)
        {
            return Target.GetDirectlyUsedVariables(propertySet);
        }
    }
}
