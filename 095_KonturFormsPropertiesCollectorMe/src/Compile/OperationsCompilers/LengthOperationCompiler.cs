/*
 * Compiles 'length' for a string or a jsonList into a nullable decimal. The compiled target is
 * stored in a local and tested. A non-null value yields its Length or Count converted from int,
 * and a null value yields 0. Targets of any other type are rejected.
 */
using System;
using GrEmit;
using Kontur.Forms.Flash.Utils.Emit;
using Kontur.Forms.PropertiesCollector.Common.Interoperability;
using Kontur.Forms.PropertiesCollector.Mechanics.Compile.Auxiliary;
using Kontur.Forms.PropertiesCollector.Mechanics.Compile.Suppliers;
using Kontur.Forms.PropertiesCollector.Mechanics.Dto.Auxiliary;
using Kontur.Forms.PropertiesCollector.Mechanics.Dto.Operations;

namespace Kontur.Forms.PropertiesCollector.Mechanics.Compile.OperationsCompilers
{
	internal class LengthOperationCompiler : OperationCompilerBase<LengthOperation>
	{
		public LengthOperationCompiler(IOperationCompilerFactory operationCompilerFactory)
			: base(OperationType.Length, operationCompilerFactory)
		{
		}

		protected override OperationResult Compile(LengthOperation operation, ICompilationContext context)
		{
			var il = context.Il;
			var argumentType = OperationCompilerFactory.Compile(operation.Target, context);
			if(argumentType != OperationResult.String && argumentType != OperationResult.JsonList)
			{
				throw new NotSupportedException("Операцию 'length' можно применять только к переменным типа 'string' и 'jsonList'");
			}
			// A local holds the value because it is used twice: once for the test and once to read
			// the length.
			var argumentLocal = il.DeclareLocal(argumentType.ToType());
			il.Stloc(argumentLocal);
			// The condition pushes the reference itself, so a null string or list takes the else
			// branch and gives 0 rather than throwing.
			il.EmitIfThenElse(() => { il.Ldloc(argumentLocal); }, () =>
				{
					il.Ldloc(argumentLocal);
					if(argumentType == OperationResult.String)
					{
						il.Call(typeof(string).GetProperty("Length").GetMethod);
					}
					if(argumentType == OperationResult.JsonList)
					{
						il.Call(typeof(JsonList).GetProperty("Count").GetMethod);
					}
					// Both branches leave a decimal?, so the result type holds either way. For
					// example, "abc" gives 3, and a list of two items gives 2.
					ConvertCompilerHelper.ConvertType(il, typeof(int), typeof(decimal?));
				}, () => il.LoadNullableDecimal(0));
			return OperationResult.NullableDecimal;
		}
	}
}
