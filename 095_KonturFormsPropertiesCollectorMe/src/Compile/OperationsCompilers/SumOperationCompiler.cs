/*
 * Emits IL that adds one or more decimal operands: each is compiled through the factory and
 * pushed, and from the second on decimal's addition operator folds it into the running total on
 * the stack. The final decimal is wrapped into a decimal? result.
 */
using System;
using System.Linq;
using GrEmit;
using GrEmit.Utils;
using Kontur.Forms.Flash.Utils.Emit;
using Kontur.Forms.PropertiesCollector.Mechanics.Compile.Auxiliary;
using Kontur.Forms.PropertiesCollector.Mechanics.Compile.Suppliers;
using Kontur.Forms.PropertiesCollector.Mechanics.Dto.Auxiliary;
using Kontur.Forms.PropertiesCollector.Mechanics.Dto.Operations;

namespace Kontur.Forms.PropertiesCollector.Mechanics.Compile.OperationsCompilers
{
    internal class SumOperationCompiler : OperationCompilerBase<SumOperation>
    {
        public SumOperationCompiler(IOperationCompilerFactory operationCompilerFactory)
            : base(OperationType.Sum, operationCompilerFactory)
        {
        }

        protected override OperationResult Compile(SumOperation operation, ICompilationContext context)
        {
            // An empty operand list fails while compiling, since the first operand is what starts
            // the total.
            if(!operation.Operands.Any())
                throw new InvalidOperationException("У операции 'sum' должно быть больше нуля операндов");
            for (int i = 0; i < operation.Operands.Count; i++)
            {
                var operand = operation.Operands[i];
                var operandResultType = OperationCompilerFactory.Compile(operand, context);
                if (operandResultType != OperationResult.NullableDecimal)
                    throw new NotSupportedException(
                        string.Format("Нельзя применять операцию сложения к типу '{0}'", operandResultType));

                // The addition operator needs plain decimals, so each decimal? operand is reduced
                // first; operands 1.5, 2 and 3 leave 1.5, then 3.5, then 6.5.
                context.Il.LoadValueOrDefault(operandResultType.ToType());
                if (i != 0)
                {
                    context.Il.Call(HackHelpers.GetMethodDefinition<decimal>(x => x + x));
                }
            }
            context.Il.ConvertType(typeof(decimal), typeof(decimal?));
            return OperationResult.NullableDecimal;
        }
    }
}
