/*
 * One branch of a conditional. The two-argument constructor sets a test and its result; the
 * one-argument form models an else branch, with a null IfOperation.
 */
using System.Collections.Generic;
using System.Linq;

using Kontur.Forms.PropertiesCollector.Mechanics.Dto.Operations;

namespace Kontur.Forms.PropertiesCollector.Mechanics.Dto.Auxiliary
{
    internal class Condition
    {
        public Condition(IOperation ifOperation, IOperation thenOperation)
        {
            IfOperation = ifOperation;
            ThenOperation = thenOperation;
        }

        public Condition(IOperation elseOperation)
        {
            IfOperation = null;
            ThenOperation = elseOperation;
        }

        public IOperation IfOperation { get; }
        public IOperation ThenOperation { get; }

        /// <summary>
        /// Lists the result's variables before the test's. ThenOperation must be non-null, while a
        /// null IfOperation contributes nothing.
        /// </summary>
        public IEnumerable<string> GetUsedVariables(IPropertySet propertySet)
        {
            return ThenOperation.GetDirectlyUsedVariables(propertySet)
                   .Concat(IfOperation?.GetDirectlyUsedVariables(propertySet) ?? Enumerable.Empty<string>());
        }
    }
}
