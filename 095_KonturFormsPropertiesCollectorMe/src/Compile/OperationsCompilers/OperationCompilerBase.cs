/*
 * Gives typed operation compilers a common shape: the non-generic Compile taken from
 * IOperationCompiler casts the incoming operation to TOperation and hands it to the typed
 * override. Subclasses reach nested operands through the stored factory, and OperationType records
 * which operation kind each compiler was constructed for.
 */
using Kontur.Forms.PropertiesCollector.Mechanics.Compile.Auxiliary;
using Kontur.Forms.PropertiesCollector.Mechanics.Compile.Suppliers;
using Kontur.Forms.PropertiesCollector.Mechanics.Dto.Auxiliary;
using Kontur.Forms.PropertiesCollector.Mechanics.Dto.Operations;

namespace Kontur.Forms.PropertiesCollector.Mechanics.Compile.OperationsCompilers
{
    internal abstract class OperationCompilerBase<TOperation> : IOperationCompiler
        where TOperation : OperationBase
    {
        protected OperationCompilerBase(OperationType operationType, IOperationCompilerFactory operationCompilerFactory)
        {
            OperationType = operationType;
            OperationCompilerFactory = operationCompilerFactory;
        }

        protected IOperationCompilerFactory OperationCompilerFactory { get; }

        protected abstract OperationResult Compile(TOperation operation, ICompilationContext context);

        public OperationType OperationType { get; }

        public OperationResult Compile(IOperation operation, ICompilationContext context)
        {
            // An operation of another class fails this cast with InvalidCastException.
            return Compile((TOperation)operation, context);
        }
    }
}
