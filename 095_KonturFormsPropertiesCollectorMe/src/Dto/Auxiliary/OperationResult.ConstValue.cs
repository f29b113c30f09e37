using System;

namespace Kontur.Forms.PropertiesCollector.Mechanics.Dto.Auxiliary
{
    /// <summary>
    /// The literal value of a const operation, held in the field of its type.
    /// </summary>
    internal partial class OperationResult
    {
        public string stringValue;
        public decimal decimalValue;
        public DateTime dateValue;
        public bool boolValue;

        public OperationResult()
            : this(OperationResultType.Unknown, null)
        {
        }
    }
}
