/*
 * Emits a call to string.PadLeft or string.PadRight. The target string, the total width and the
 * padding character are compiled in that order so they sit on the evaluation stack as the instance
 * and two arguments; the width is converted from decimal? to int, and the padding string is
 * reduced to its first character, with a single space used when it is null.
 */
using System;
using Kontur.Forms.Flash.Utils.Emit;
using GrEmit;
using Kontur.Forms.PropertiesCollector.Mechanics.Compile.Auxiliary;
using Kontur.Forms.PropertiesCollector.Mechanics.Compile.Suppliers;
using Kontur.Forms.PropertiesCollector.Mechanics.Dto.Auxiliary;
using Kontur.Forms.PropertiesCollector.Mechanics.Dto.Operations;

namespace Kontur.Forms.PropertiesCollector.Mechanics.Compile.OperationsCompilers
{
    internal class PadOperationCompiler : OperationCompilerBase<PadOperation>
    {
        public PadOperationCompiler(IOperationCompilerFactory operationCompilerFactory)
            : base(OperationType.Pad, operationCompilerFactory)
        {
        }

        protected override OperationResult Compile(PadOperation operation, ICompilationContext context)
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

            var totalWidthType = OperationCompilerFactory.Compile(operation.TotalWidth, context);
            if (totalWidthType != OperationResult.NullableDecimal)
            {
                throw new InvalidOperationException(string.Format(
                    "The results type of 'totalWidth' node must be 'decimal', but was '{0}'",
                    totalWidthType));
            }

            // PadLeft and PadRight take an int width, so the decimal? result is converted here.
            il.ConvertType(totalWidthType.ToType(), typeof (int));

            var paddingCharType = OperationCompilerFactory.Compile(operation.PaddingChar, context);
            if (paddingCharType != OperationResult.String)
            {
                throw new InvalidOperationException(string.Format(
                    "The results type of 'paddingChar' node must be 'string', but was '{0}'",
                    paddingCharType));
            }

            // The padding string goes into a local because the following condition and then-branch
            // each need to load it.
            var paddingCharTarget = il.DeclareLocal(paddingCharType.ToType());
            il.Stloc(paddingCharTarget);

            il.EmitIfThenElse(
                _il => _il.Ldloc(paddingCharTarget),
                _il => _il.Ldloc(paddingCharTarget),
                _il => _il.Ldstr(" "));
            // Index 0 with the string indexer takes the first character, so a padding string of
            // "0" yields '0'.
            il.Ldc_I4(0);
            il.Call(GrEmit.Utils.HackHelpers.GetMethodDefinition<string>(x => x[0]));

            // Any kind other than Left selects PadRight; for target "7", width 3 and padding "0",
            // Left gives "007" and Right gives "700".
            string methodName = operation.Kind == PadOperationKind.Left ? "PadLeft" : "PadRight";

            il.Call(typeof (string).GetMethod(methodName, new[] {typeof(int), typeof(char)}));

            return OperationResult.String;
        }
    }
}
