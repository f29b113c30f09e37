/*
 * Compiles a 'calculate errors' operation into a nullable decimal constant 0. The operation's own
 * contents are not read.
 */
using Kontur.Forms.Flash.Utils.Emit;
using Kontur.Forms.PropertiesCollector.Mechanics.Compile.Suppliers;
using Kontur.Forms.PropertiesCollector.Mechanics.Dto.Operations;
using Kontur.Forms.PropertiesCollector.Mechanics.Dto.Auxiliary;
using Kontur.Forms.PropertiesCollector.Mechanics.Compile.Auxiliary;

namespace Kontur.Forms.PropertiesCollector.Mechanics.Compile.OperationsCompilers
{
    internal class CalculateErrorsOperationCompiler : OperationCompilerBase<CalculateErrorsOperation>
    {
        public CalculateErrorsOperationCompiler(IOperationCompilerFactory operationCompilerFactory)
            : base(OperationType.CalculateErrors, operationCompilerFactory)
        {
        }

        protected override Dto.Auxiliary.OperationResult Compile(CalculateErrorsOperation operation, ICompilationContext context)
        {
            var il = context.Il;

            // Whatever the operation holds, the emitted value is always 0 as decimal?, which
            // matches the NullableDecimal result reported below.
            CompilerHelper.LoadNullableDecimal(il, 0);

            return Dto.Auxiliary.OperationResult.NullableDecimal;
        }
    }
}
