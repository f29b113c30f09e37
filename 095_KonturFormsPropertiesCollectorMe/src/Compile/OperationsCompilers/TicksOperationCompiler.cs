/*
 * Turns a date operand into its tick count as a decimal?: the target is compiled and checked to be
 * a date, then DateTime.Ticks is read from it and the long result is converted to decimal?.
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
    internal class TicksOperationCompiler : OperationCompilerBase<TicksOperation>
    {
        public TicksOperationCompiler(IOperationCompilerFactory operationCompilerFactory)
            : base(OperationType.Ticks, operationCompilerFactory)
        {
        }

        protected override OperationResult Compile(TicksOperation operation, ICompilationContext context)
        {
            var targetType = OperationCompilerFactory.Compile(operation.Target, context);
            if (targetType != OperationResult.NullableDate)
            {
                throw new InvalidOperationException("Операцию 'ticks' можно применять только к переменным типа 'date'");
            }
            GroboIL il = context.Il;
            // Ticks is an instance getter on a struct, which IL calls on an address, so the Ref
            // variant of the value loader is used; each tick is 100 nanoseconds, so one day adds
            // 864000000000.
            il.LoadRefValueOrDefault(targetType.ToType());
            il.Call(typeof (DateTime).GetProperty("Ticks").GetMethod);
            il.ConvertType(typeof(long), typeof(decimal?));
            return OperationResult.NullableDecimal;
        }
    }
}
