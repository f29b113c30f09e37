/*
 * Compiles unary 'minus' as zero minus the operand. Decimal zero is pushed, and the target is
 * compiled and required to be a nullable decimal. The target is then unwrapped to a plain decimal
 * and subtracted, and the difference is wrapped back into a decimal?.
 */
using System.Linq.Expressions;
using Kontur.Forms.Flash.Utils.Emit;
using Kontur.Forms.PropertiesCollector.Mechanics.Compile.Auxiliary;
using Kontur.Forms.PropertiesCollector.Mechanics.Compile.Suppliers;
using Kontur.Forms.PropertiesCollector.Mechanics.Dto.Auxiliary;
using Kontur.Forms.PropertiesCollector.Mechanics.Dto.Operations;
using System;
using GrEmit.Utils;

namespace Kontur.Forms.PropertiesCollector.Mechanics.Compile.OperationsCompilers
{
	internal class MinusOperationCompiler : OperationCompilerBase<MinusOperation>
	{
		public MinusOperationCompiler(IOperationCompilerFactory operationCompilerFactory)
			: base(OperationType.Minus, operationCompilerFactory)
		{
		}

		protected override OperationResult Compile(MinusOperation operation, ICompilationContext context)
		{
			// Zero is pushed before the target, so it is the left operand of the subtraction. For
			// example, a target of 5 gives 0 - 5 = -5.
			CompilerHelper.LoadDecimal(context.Il, decimal.Zero);
			var targetType = OperationCompilerFactory.Compile(operation.Target, context);
			if(targetType != OperationResult.NullableDecimal)
			{
				throw new NotSupportedException(string.Format("Операцию 'minus' нельзя применять к переменным типа '{0}'", targetType));
			}
			// The nullable target is turned into a plain decimal here so that the decimal
			// subtraction operator can take it.
			CompilerHelper.LoadValueOrDefault(context.Il, targetType.ToType());
			// The lambda only names decimal subtraction. Both real operands come from the stack.
			context.Il.Call(HackHelpers.GetMethodDefinition((decimal x) => x - x));
			ConvertCompilerHelper.ConvertType(context.Il, typeof(decimal), typeof(decimal?));
			return OperationResult.NullableDecimal;
		}
	}
}
