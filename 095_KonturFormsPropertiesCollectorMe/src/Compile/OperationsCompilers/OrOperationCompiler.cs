/*
 * Compiles a logical OR over one or more bool operands. Each operand is compiled in turn so its
 * value is pushed on the evaluation stack, and from the second operand on an IL or combines the
 * top two values, leaving one bool.
 */
using System;
using System.Linq;
using Kontur.Forms.PropertiesCollector.Mechanics.Compile.Auxiliary;
using Kontur.Forms.PropertiesCollector.Mechanics.Compile.Suppliers;
using Kontur.Forms.PropertiesCollector.Mechanics.Dto.Auxiliary;
using Kontur.Forms.PropertiesCollector.Mechanics.Dto.Operations;

namespace Kontur.Forms.PropertiesCollector.Mechanics.Compile.OperationsCompilers
{
    internal class OrOperationCompiler : OperationCompilerBase<OrOperation>
    {
        public OrOperationCompiler(IOperationCompilerFactory operationCompilerFactory)
            : base(OperationType.Or, operationCompilerFactory)
        {
        }

        protected override OperationResult Compile(OrOperation operation, ICompilationContext context)
        {
            // Zero operands would leave nothing on the stack, so that case fails while compiling.
            if (!operation.Operands.Any())
                throw new InvalidOperationException("У операции 'or' должно быть больше нуля операндов");
            for (int i = 0; i < operation.Operands.Count; i++)
            {
                var operand = operation.Operands[i];
                var operandResultType = OperationCompilerFactory.Compile(operand, context);
                if (operandResultType != OperationResult.Bool)
                    throw new NotSupportedException(
                        string.Format("Нельзя применять логические операции к типу '{0}'", operandResultType));

                if (i != 0)
                {
                    // The IL or works on values already computed, so every operand is evaluated
                    // with no short-circuit: for a, b, c the emitted order is a, b, or, c, or.
                    context.Il.Or();
                }
            }
            return OperationResult.Bool;
        }
    }
}
