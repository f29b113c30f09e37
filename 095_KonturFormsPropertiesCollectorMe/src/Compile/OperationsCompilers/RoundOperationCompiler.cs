/*
 * Emits decimal.Round on a decimal? target with the operation's fixed number of fractional digits
 * and midpoint rounding away from zero, then wraps the rounded decimal back into a decimal?
 * result.
 */
using System;
using Kontur.Forms.Flash.Utils.Emit;
using Kontur.Forms.PropertiesCollector.Mechanics.Compile.Auxiliary;
using Kontur.Forms.PropertiesCollector.Mechanics.Compile.Suppliers;
using Kontur.Forms.PropertiesCollector.Mechanics.Dto.Auxiliary;
using Kontur.Forms.PropertiesCollector.Mechanics.Dto.Operations;

namespace Kontur.Forms.PropertiesCollector.Mechanics.Compile.OperationsCompilers
{
    internal class RoundOperationCompiler : OperationCompilerBase<RoundOperation>
    {
        public RoundOperationCompiler(IOperationCompilerFactory operationCompilerFactory)
            : base(OperationType.Round, operationCompilerFactory)
        {
        }

        protected override OperationResult Compile(RoundOperation operation, ICompilationContext context)
        {
            var targetType = OperationCompilerFactory.Compile(operation.Target, context);
            if (targetType != OperationResult.NullableDecimal)
            {
                throw new NotSupportedException(string.Format(
                    "Операцию 'round' нельзя применять к переменным типа '{0}'",
                    targetType));
            }
            // Round takes a plain decimal, so the nullable target is reduced before the digit
            // count and rounding mode are pushed as its second and third arguments.
            context.Il.LoadValueOrDefault(targetType.ToType());
            context.Il.Ldc_I4(operation.FractionalDigits);
            // AwayFromZero rounds 2.345 to two digits as 2.35 and -2.345 as -2.35, where the
            // to-even mode would give 2.34; FractionalDigits must be within 0..28 or Round throws
            // when the code runs.
            context.Il.Ldc_I4((int)MidpointRounding.AwayFromZero);
            context.Il.Call(typeof (decimal).GetMethod("Round", new[]
            {
                typeof (decimal),
                typeof (int),
                typeof (MidpointRounding)
            }));
            context.Il.ConvertToNullable(typeof(decimal));
            return OperationResult.NullableDecimal;
        }
    }
}
