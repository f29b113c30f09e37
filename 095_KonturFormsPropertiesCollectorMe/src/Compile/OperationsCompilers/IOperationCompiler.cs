using Kontur.Forms.PropertiesCollector.Mechanics.Compile.Auxiliary;
using Kontur.Forms.PropertiesCollector.Mechanics.Dto.Auxiliary;
using Kontur.Forms.PropertiesCollector.Mechanics.Dto.Operations;

namespace Kontur.Forms.PropertiesCollector.Mechanics.Compile.OperationsCompilers
{
    /// <summary>
    /// Emits the IL of one operation kind, leaving its value on the stack.
    /// </summary>
    internal interface IOperationCompiler
    {
        OperationType OperationType { get; }
        OperationResult Compile(IOperation operation, ICompilationContext context);
    }
}
