/*
 * Operation node tagged JsonObject, built from key/value operation pairs. Because keys are
 * operations too, they can reference variables. Each pair contributes its key's variables before
 * its value's, and pairs are taken in list order.
 */
using System.Collections.Generic;
using System.Linq;

namespace Kontur.Forms.PropertiesCollector.Mechanics.Dto.Operations
{
    internal class JsonObjectOperation : OperationBase
    {
        public JsonObjectOperation(List<KeyValuePair<IOperation, IOperation>> kvps, bool ignoreNulls)
            : base(OperationType.JsonObject)
        {
            Kvps = kvps;
            IgnoreNulls = ignoreNulls;
        }

        public List<KeyValuePair<IOperation, IOperation>> Kvps { get; }
        public bool IgnoreNulls { get; }

        public override IEnumerable<string> GetDirectlyUsedVariables(IPropertySet propertySet)
        {
            return Kvps.SelectMany(kvp => kvp.Key.GetDirectlyUsedVariables(propertySet).Concat(kvp.Value.GetDirectlyUsedVariables(propertySet)));
        }
    }
}
