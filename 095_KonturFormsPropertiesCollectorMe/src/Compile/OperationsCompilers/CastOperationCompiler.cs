/*
 * Compiles a cast operation: the target is compiled first, then the value on the stack is
 * converted from the target's result type to the type the operation requests.
 */
using Kontur.Forms.Flash.Utils.Emit;
using Kontur.Forms.PropertiesCollector.Mechanics.Compile.Auxiliary;
using Kontur.Forms.PropertiesCollector.Mechanics.Compile.Suppliers;
using Kontur.Forms.PropertiesCollector.Mechanics.Dto.Operations;

namespace Kontur.Forms.PropertiesCollector.Mechanics.Compile.OperationsCompilers
{
    internal class CastOperationCompiler : OperationCompilerBase<CastOperation>
    {
        public CastOperationCompiler(IOperationCompilerFactory operationCompilerFactory)
            : base(OperationType.Cast, operationCompilerFactory)
        {
        }

        protected override Dto.Auxiliary.OperationResult Compile(CastOperation operation, ICompilationContext context)
        {
            var fromResultType = OperationCompilerFactory.Compile(operation.Target, context);

            ConvertCompilerHelper.ConvertType(context.Il, fromResultType.ToType(), operation.Type.ToType());

            // The reported result comes from the requested type rather than from the conversion,
            // so ConvertType must leave exactly that type on the stack.
            return operation.Type.ToOperationResultType();
        }
    }
}
