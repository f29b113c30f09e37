/*
 * Compiles a call operation by letting the compilation context emit the call, then converting the
 * value it leaves on the stack to a system type. The result type of the operation is taken from
 * that conversion.
 */
using Kontur.Forms.Flash.Utils.Emit;
using Kontur.Forms.PropertiesCollector.Mechanics.Compile.Auxiliary;
using Kontur.Forms.PropertiesCollector.Mechanics.Compile.Suppliers;
using Kontur.Forms.PropertiesCollector.Mechanics.Dto.Operations;

namespace Kontur.Forms.PropertiesCollector.Mechanics.Compile.OperationsCompilers
{
    internal class CallOperationCompiler : OperationCompilerBase<CallOperation>
    {
        public CallOperationCompiler(IOperationCompilerFactory operationCompilerFactory)
            : base(OperationType.Call, operationCompilerFactory)
        {
        }

        protected override Dto.Auxiliary.OperationResult Compile(CallOperation operation, ICompilationContext context)
        {
            var il = context.Il;

            // The factory is handed over together with the operation, so anything the context
            // compiles for this call goes through the same compilers.
            var type = context.LoadCall(operation, OperationCompilerFactory);

            return ConvertCompilerHelper.ConvertToSystemType(il, type).ToOperationResult();
        }
    }
}
