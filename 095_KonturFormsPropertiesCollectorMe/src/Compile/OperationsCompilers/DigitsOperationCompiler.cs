/*
 * Compiles a 'digits' operation: it compiles the decimal? target and then calls one of three
 * static methods on DecimalDigits, chosen by the mode. The method consumes the value on the stack
 * and leaves a decimal? result.
 */
using System;
using Kontur.Forms.PropertiesCollector.Common.Interoperability;
using Kontur.Forms.PropertiesCollector.Mechanics.Compile.Suppliers;
using Kontur.Forms.PropertiesCollector.Mechanics.Dto.Operations;
using Kontur.Forms.PropertiesCollector.Mechanics.Parse.OperationsParsers;
using Kontur.Forms.PropertiesCollector.Mechanics.Dto.Auxiliary;
using Kontur.Forms.PropertiesCollector.Mechanics.Compile.Auxiliary;

namespace Kontur.Forms.PropertiesCollector.Mechanics.Compile.OperationsCompilers
{
    internal class DigitsOperationCompiler : OperationCompilerBase<DigitsOperation>
    {
        public DigitsOperationCompiler(IOperationCompilerFactory operationCompilerFactory)
            : base(OperationType.Digits, operationCompilerFactory)
        {
        }

        protected override Dto.Auxiliary.OperationResult Compile(DigitsOperation operation, ICompilationContext context)
        {
            var targetType = OperationCompilerFactory.Compile(operation.Target, context);
            // Checked during compilation, because the DecimalDigits methods are called directly on
            // the value on the stack, and only a decimal? operand is allowed there.
            if (targetType != Dto.Auxiliary.OperationResult.NullableDecimal)
                throw new NotSupportedException($"Операцию 'digits' нельзя применять к переменным типа '{targetType}'");

            switch (operation.Mode)
            {
            case DigitsMode.Integer:
                // The methods are looked up by name through reflection. The reported
                // NullableDecimal result below requires each of them to take and return decimal?.
                context.Il.Call(typeof(DecimalDigits).GetMethod("GetInteger"));
                break;
            case DigitsMode.Fraction:
                context.Il.Call(typeof(DecimalDigits).GetMethod("GetFraction"));
                break;
            case DigitsMode.Total:
                context.Il.Call(typeof(DecimalDigits).GetMethod("GetTotal"));
                break;
            // A mode outside the three known values fails while compiling, before any call is
            // emitted.
            default:
                throw new ArgumentOutOfRangeException();
            }
            return Dto.Auxiliary.OperationResult.NullableDecimal;
        }
    }
}
