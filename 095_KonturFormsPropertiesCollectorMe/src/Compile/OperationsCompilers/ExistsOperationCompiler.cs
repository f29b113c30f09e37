/*
 * Compiles an 'exists' operation: the context loads the named variable, then the compiler pushes
 * whether the loaded value is non-null, which gives a bool result.
 */
using GrEmit;
using Kontur.Forms.Flash.Utils.Emit;
using Kontur.Forms.PropertiesCollector.Mechanics.Compile.Suppliers;
using Kontur.Forms.PropertiesCollector.Mechanics.Dto.Operations;
using Kontur.Forms.PropertiesCollector.Mechanics.Dto.Auxiliary;
using Kontur.Forms.PropertiesCollector.Mechanics.Compile.Auxiliary;

namespace Kontur.Forms.PropertiesCollector.Mechanics.Compile.OperationsCompilers
{
    internal class ExistsOperationCompiler : OperationCompilerBase<ExistsOperation>
    {
        public ExistsOperationCompiler(IOperationCompilerFactory operationCompilerFactory)
            : base(OperationType.Exists, operationCompilerFactory)
        {
        }

        protected override Dto.Auxiliary.OperationResult Compile(ExistsOperation operation, ICompilationContext context)
        {
            // Both the variable name and the match go to the context, which emits the load and
            // reports the type of the loaded value.
            var resultType = context.LoadVariable(operation.VarName, operation.Match, OperationCompilerFactory);

            var il = context.Il;
            var local = il.DeclareLocal(resultType.ToType());
            // The value is stored in a local first because IsNotNull reads a local rather than the
            // stack. The local's type comes from the loaded result.
            il.Stloc(local);
            il.IsNotNull(resultType.ToType(), local);

            return Dto.Auxiliary.OperationResult.Bool;
        }
    }
}
