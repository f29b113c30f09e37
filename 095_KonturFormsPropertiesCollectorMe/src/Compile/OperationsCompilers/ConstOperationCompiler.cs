/*
 * Compiles a constant operation by pushing its literal value with the IL load that matches its
 * value type, and reports the matching operation result type. Strings, decimals and fractions,
 * dates and bools are handled. Any other value type throws.
 */
using Kontur.Forms.Flash.Utils.Emit;
using System;
using Kontur.Forms.PropertiesCollector.Mechanics.Compile.Suppliers;
using Kontur.Forms.PropertiesCollector.Mechanics.Dto.Operations;
using Kontur.Forms.PropertiesCollector.Mechanics.Dto.Auxiliary;
using Kontur.Forms.PropertiesCollector.Mechanics.Compile.Auxiliary;

namespace Kontur.Forms.PropertiesCollector.Mechanics.Compile.OperationsCompilers
{
    internal class ConstOperationCompiler : OperationCompilerBase<ConstOperation>
    {
        public ConstOperationCompiler(IOperationCompilerFactory operationCompilerFactory)
            : base(OperationType.Const, operationCompilerFactory)
        {
        }

        protected override Dto.Auxiliary.OperationResult Compile(ConstOperation operation, ICompilationContext context)
        {

            var il = context.Il;

            var type = operation.Type;
            var value = operation.Value;
            switch (type)
            {
                // Only the value field that matches the type is read. The other fields of the
                // value are ignored.
                case Dto.Auxiliary.ValueType.String:
                    il.Ldstr(value.stringValue);
                    return Dto.Auxiliary.OperationResult.String;
                case Dto.Auxiliary.ValueType.Decimal:
                // Fractions are loaded the same way as decimals, so a fraction constant becomes a
                // decimal? value at run time.
                case Dto.Auxiliary.ValueType.Fraction:
                    CompilerHelper.LoadNullableDecimal(il, value.decimalValue);
                    return Dto.Auxiliary.OperationResult.NullableDecimal;
                case Dto.Auxiliary.ValueType.Date:
                    CompilerHelper.LoadNullableDate(il, value.dateValue);
                    return Dto.Auxiliary.OperationResult.NullableDate;
                case Dto.Auxiliary.ValueType.Bool:
                    CompilerHelper.LoadBool(il, value.boolValue);
                    return Dto.Auxiliary.OperationResult.Bool;
                // Value types with no IL representation here, for example ones meant only for
                // other operation kinds, are rejected when the constant is compiled.
                default:
                    throw new InvalidOperationException($"Value type '{operation.Type}' is not valid at this point");
            }
        }
    }
}
