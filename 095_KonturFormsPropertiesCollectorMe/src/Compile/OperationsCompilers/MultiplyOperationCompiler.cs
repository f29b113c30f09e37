/*
 * Emits IL that multiplies one or more decimal operands, each compiled first through the shared
 * compiler factory so its value is left on the evaluation stack. The running product stays on the
 * stack: each operand after the first is multiplied into it, and the final decimal is wrapped back
 * into a decimal? result.
 */
using System;
using System.Linq;
using Kontur.Forms.Flash.Utils.Emit;
using GrEmit;
using GrEmit.Utils;
using Kontur.Forms.PropertiesCollector.Mechanics.Compile.Auxiliary;
using Kontur.Forms.PropertiesCollector.Mechanics.Compile.Suppliers;
using Kontur.Forms.PropertiesCollector.Mechanics.Dto.Auxiliary;
using Kontur.Forms.PropertiesCollector.Mechanics.Dto.Operations;

namespace Kontur.Forms.PropertiesCollector.Mechanics.Compile.OperationsCompilers
{
    internal class MultiplyOperationCompiler : OperationCompilerBase<MultiplyOperation>
    {
        public MultiplyOperationCompiler(IOperationCompilerFactory operationCompilerFactory)
            : base(OperationType.Multiply, operationCompilerFactory)
        {
        }

        protected override OperationResult Compile(MultiplyOperation operation, ICompilationContext context)
        {
            // An empty operand list is rejected while compiling, since there would be no first
            // value to start the product.
            if (!operation.Operands.Any())
                throw new InvalidOperationException("У операции 'multiply' должно быть больше нуля операндов");
            for (int i = 0; i < operation.Operands.Count; i++)
            {
                var operand = operation.Operands[i];
                var operandResultType = OperationCompilerFactory.Compile(operand, context);
                if (operandResultType != OperationResult.NullableDecimal)
                    throw new NotSupportedException(
                        string.Format("Нельзя применять операцию умножения к типу '{0}'", operandResultType));

                // The decimal multiplication operator takes plain decimals, so each decimal?
                // operand is reduced here before use; for operands 2, 3 and 4 the stack holds 2,
                // then 6, then 24.
                context.Il.LoadValueOrDefault(operandResultType.ToType());
                if (i != 0)
                {
                    context.Il.Call(HackHelpers.GetMethodDefinition<decimal>(x => x * x));
                }
            }
            context.Il.ConvertType(typeof(decimal), typeof(decimal?));
            return OperationResult.NullableDecimal;
        }
    }
}
