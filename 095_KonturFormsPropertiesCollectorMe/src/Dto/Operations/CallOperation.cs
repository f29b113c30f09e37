/*
 * Models a named function call with argument operations. Its used variables join the arguments'
 * variables with the variables of every declared function body that has the same name.
 */
using System.Collections.Generic;
using System.Linq;

namespace Kontur.Forms.PropertiesCollector.Mechanics.Dto.Operations
{
    internal class CallOperation : OperationBase
    {
        public CallOperation(string name, List<IOperation> parameters) : base(OperationType.Call)
        {
            Name = name;
            Parameters = parameters;
        }

        public string Name { get; }
        public List<IOperation> Parameters { get; }

        public override IEnumerable<string> GetDirectlyUsedVariables(IPropertySet propertySet)
        {
            // Functions are matched by exact name in FunctionInfos only, not in AggrFunctionInfos.
            // A name with no match adds nothing, and if several functions match, each one's body
            // adds its variables.
            return Parameters.SelectMany(p => p.GetDirectlyUsedVariables(propertySet))
                             .Concat(propertySet.FunctionInfos.Where(f => f.Name == Name).SelectMany(b => b.Body.GetDirectlyUsedVariables(propertySet)))
                             ;
        }
    }
}
