/*
 * Operation node tagged Regex that holds only a pattern string. The pattern is not parsed for
 * variables, so the node always reports none.
 */
using System.Collections.Generic;
using System.Linq;

namespace Kontur.Forms.PropertiesCollector.Mechanics.Dto.Operations
{
    internal class RegexOperation : OperationBase
    {
        public RegexOperation(string pattern)
            : base(OperationType.Regex)
        {
            Pattern = pattern;
        }

        public string Pattern { get; }

        public override IEnumerable<string> GetDirectlyUsedVariables(IPropertySet propertySet)
        {
            return Enumerable.Empty<string>();
        }
    }
}
