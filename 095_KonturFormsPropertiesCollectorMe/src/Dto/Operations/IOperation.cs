using System.Collections.Generic;

namespace Kontur.Forms.PropertiesCollector.Mechanics.Dto.Operations
{
    /// <summary>
    /// A node of a parsed expression; the compiler factory dispatches on OperationType.
    /// </summary>
    internal interface IOperation
    {
        OperationType OperationType { get; }
        IEnumerable<string> GetDirectlyUsedVariables(IPropertySet propertySet);
    }
}
