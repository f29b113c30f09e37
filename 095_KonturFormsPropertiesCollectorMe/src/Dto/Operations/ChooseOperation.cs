/*
 * Holds an ordered list of conditions for a choose node. It reports each condition's used
 * variables one after another in list order, keeps repeats, and reports nothing for an empty list.
 */
using System.Collections.Generic;
using System.Linq;
using Kontur.Forms.PropertiesCollector.Mechanics.Dto.Auxiliary;

namespace Kontur.Forms.PropertiesCollector.Mechanics.Dto.Operations
{
    internal class ChooseOperation : OperationBase
    {
        public ChooseOperation(List<Condition> conditions) : base(OperationType.Choose)
        {
            Conditions = conditions;
        }

        public List<Condition> Conditions { get; }

        public override IEnumerable<string> GetDirectlyUsedVariables(IPropertySet propertySet)
        {
            return Conditions.SelectMany(c=>c.GetUsedVariables(propertySet));
        }
    }
}
