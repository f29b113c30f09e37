/*
 * Operation node tagged Exists that reports only its own VarName as a used variable. It ignores
 * propertySet and Match, which defaults to an empty string.
 */
using System.Collections.Generic;

namespace Kontur.Forms.PropertiesCollector.Mechanics.Dto.Operations
{
    internal class ExistsOperation : OperationBase
    {
        public ExistsOperation(string varName, string match = "")
            : base(OperationType.Exists)
        {
            VarName = varName;
            Match = match;
        }

        public string VarName { get; }
        public string Match { get; }

        public override IEnumerable<string> GetDirectlyUsedVariables(IPropertySet propertySet)
        {
            return new[] { VarName };
        }
    }
}
