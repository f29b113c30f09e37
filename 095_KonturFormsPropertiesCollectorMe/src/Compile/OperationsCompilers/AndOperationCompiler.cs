/*
 * Compiles an "and" operation by emitting IL for each operand and combining their bool results
 * with the IL and instruction.
 */
using System;
using System.Linq;
using Kontur.Forms.PropertiesCollector.Mechanics.Compile.Auxiliary;
using Kontur.Forms.PropertiesCollector.Mechanics.Compile.Suppliers;
using Kontur.Forms.PropertiesCollector.Mechanics.Dto.Auxiliary;
using Kontur.Forms.PropertiesCollector.Mechanics.Dto.Operations;

namespace Kontur.Forms.PropertiesCollector.Mechanics.Compile.OperationsCompilers
{
    internal class AndOperationCompiler : OperationCompilerBase<AndOperation>
    {
        public AndOperationCompiler(IOperationCompilerFactory operationCompilerFactory) : base(OperationType.And, operationCompilerFactory)
        {
        }

        protected override OperationResult Compile(AndOperation operation, ICompilationContext context)
        {
            // With zero operands no value would be left on the stack, so this throws.
            if (!operation.Operands.Any())
            {
                throw new InvalidOperationException("У операции 'and' должно быть больше нуля операндов");
            }

            // For operands a, b and c the emitted sequence is a, b, and, c, and, which leaves one
            // bool on the stack; a single operand is left as is. Every operand is evaluated, with
            // no short-circuit.
            for (var i = 0; i < operation.Operands.Count; i++)
            {
                var operand = operation.Operands[i];
                var operandResultType = OperationCompilerFactory.Compile(operand, context);
                // The operand's IL is already emitted when this check throws; any result kind
                // other than Bool is rejected.
                if (operandResultType != OperationResult.Bool)
                {
                    throw new NotSupportedException($"Нельзя применять логические операции к типу '{operandResultType}'");
                }

                if (i != 0)
                {
                    context.Il.And();
                }
            }

            return OperationResult.Bool;
        }
    }
}
