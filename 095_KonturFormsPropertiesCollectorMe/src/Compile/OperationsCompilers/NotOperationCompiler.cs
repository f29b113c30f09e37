/*
 * Compiles a logical negation: the target operand is compiled through the factory, its type is
 * checked to be bool, and EmitNot is applied to the value it left on the stack, so the result is
 * again a bool.
 */
using System;
using Kontur.Forms.Flash.Utils.Emit;
using Kontur.Forms.PropertiesCollector.Mechanics.Compile.Auxiliary;
using Kontur.Forms.PropertiesCollector.Mechanics.Compile.Suppliers;
using Kontur.Forms.PropertiesCollector.Mechanics.Dto.Auxiliary;
using Kontur.Forms.PropertiesCollector.Mechanics.Dto.Operations;

namespace Kontur.Forms.PropertiesCollector.Mechanics.Compile.OperationsCompilers
{
    internal class NotOperationCompiler : OperationCompilerBase<NotOperation>
    {
        public NotOperationCompiler(IOperationCompilerFactory operationCompilerFactory)
            : base(OperationType.Not, operationCompilerFactory)
        {
        }

        protected override OperationResult Compile(NotOperation operation, ICompilationContext context)
        {
            var targetType = OperationCompilerFactory.Compile(operation.Target, context);
            // Only a bool target is accepted; other types fail while compiling, not when the
            // emitted code runs.
            if (targetType != OperationResult.Bool)
            {
                throw new NotSupportedException("Операцию 'not' можно применять только к переменным типа 'bool'");
            }
            context.Il.EmitNot();
            return OperationResult.Bool;
        }
    }
}
