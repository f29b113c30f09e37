/*
 * Emits a call to StringHelper.SafeSubstring with the target string, a start and a length. The
 * three operands are compiled in that order so they line up as the method's arguments, and both
 * numeric operands arrive as decimal? and are converted to int first; an operand of the wrong type
 * stops compilation with an InvalidOperationException naming the node.
 */
using System;
using Kontur.Forms.Flash.Utils.Emit;
using GrEmit;
using Kontur.Forms.PropertiesCollector.Common.Parse;
using Kontur.Forms.PropertiesCollector.Mechanics.Compile.Auxiliary;
using Kontur.Forms.PropertiesCollector.Mechanics.Compile.Suppliers;
using Kontur.Forms.PropertiesCollector.Mechanics.Dto.Auxiliary;
using Kontur.Forms.PropertiesCollector.Mechanics.Dto.Operations;

namespace Kontur.Forms.PropertiesCollector.Mechanics.Compile.OperationsCompilers
{
    internal class SubstringOperationCompiler : OperationCompilerBase<SubstringOperation>
    {
        public SubstringOperationCompiler(IOperationCompilerFactory operationCompilerFactory)
            : base(OperationType.Substring, operationCompilerFactory)
        {
        }

        protected override OperationResult Compile(SubstringOperation operation, ICompilationContext context)
        {
            var il = context.Il;

            var targetType = OperationCompilerFactory.Compile(operation.Target, context);
            if (targetType != OperationResult.String)
            {
                throw new InvalidOperationException(string.Format(
                    "The results type of 'target' node must be 'string', but was '{0}'",
                    targetType));
            }

            il.LoadValueOrDefault(typeof (string));

            var startType = OperationCompilerFactory.Compile(operation.Start, context);
            if (startType != OperationResult.NullableDecimal)
            {
                throw new InvalidOperationException(string.Format(
                    "The results type of 'start' node must be 'decimal', but was '{0}'",
                    startType));
            }

            // Start is converted to int right after it is compiled so it sits as an int beneath
            // the length, which gets the same conversion below.
            il.ConvertType(startType.ToType(), typeof(int));

            var lengthType = OperationCompilerFactory.Compile(operation.Length, context);
            if (lengthType != OperationResult.NullableDecimal)
            {
                throw new InvalidOperationException(string.Format(
                    "The results type of 'length' node must be 'decimal', but was '{0}'",
                    lengthType));
            }

            il.ConvertType(lengthType.ToType(), typeof(int));

            // The method is found by name only; the stack order target, start, length is the
            // argument order it receives, so a start of 2 and length of 3 arrive as ints 2 and 3.
            il.Call(typeof (StringHelper).GetMethod("SafeSubstring"));

            return OperationResult.String;
        }
    }
}
