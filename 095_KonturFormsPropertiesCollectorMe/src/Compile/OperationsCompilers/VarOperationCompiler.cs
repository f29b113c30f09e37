/*
 * Compiles a variable reference by having the context emit IL that loads the named variable,
 * applying the operation's aggregate function and match. Unless the requested type is Var,
 * conversion IL follows.
 */
using System;
using Kontur.Forms.Flash.Utils.Emit;
using Kontur.Forms.PropertiesCollector.Mechanics.Compile.Auxiliary;
using Kontur.Forms.PropertiesCollector.Mechanics.Compile.Suppliers;
using Kontur.Forms.PropertiesCollector.Mechanics.Dto.Auxiliary;
using Kontur.Forms.PropertiesCollector.Mechanics.Dto.Operations;
using ValueType = Kontur.Forms.PropertiesCollector.Mechanics.Dto.Auxiliary.ValueType;

namespace Kontur.Forms.PropertiesCollector.Mechanics.Compile.OperationsCompilers
{
    internal class VarOperationCompiler : OperationCompilerBase<VarOperation> {
        public VarOperationCompiler(IOperationCompilerFactory operationCompilerFactory)
            : base(OperationType.Var, operationCompilerFactory) {
        }

        protected override OperationResult Compile(VarOperation operation, ICompilationContext context) {
            var result = context.LoadVariable(operation.Name, operation.AggrFunc, operation.Match, OperationCompilerFactory);
            // Var requests no conversion, so the loaded value and its result type pass through
            // unchanged.
            if (operation.Type == ValueType.Var)
                return result;

            var targetType = operation.Type;
            // Emitted right after the load, so it converts the value just pushed from its loaded
            // type.
            ConvertCompilerHelper.ConvertType(context.Il, result.ToType(), targetType.ToType());
            return targetType.ToOperationResultType();
        }
    }
}
