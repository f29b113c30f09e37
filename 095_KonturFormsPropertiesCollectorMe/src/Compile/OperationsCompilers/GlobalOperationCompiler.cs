/*
 * Loads a named global through the context and settles its result type. With ValueType.Var the
 * global's own type, after conversion to a system type, becomes the result. Any other declared
 * type forces a conversion of the loaded value to that type.
 */
using System;
using Kontur.Forms.Flash.Utils.Emit;
using Kontur.Forms.PropertiesCollector.Mechanics.Compile.Auxiliary;
using Kontur.Forms.PropertiesCollector.Mechanics.Compile.Suppliers;
using Kontur.Forms.PropertiesCollector.Mechanics.Dto.Auxiliary;
using Kontur.Forms.PropertiesCollector.Mechanics.Dto.Operations;
using ValueType = Kontur.Forms.PropertiesCollector.Mechanics.Dto.Auxiliary.ValueType;

namespace Kontur.Forms.PropertiesCollector.Mechanics.Compile.OperationsCompilers
{
	internal class GlobalOperationCompiler : OperationCompilerBase<GlobalOperation>
	{
		public GlobalOperationCompiler(IOperationCompilerFactory operationCompilerFactory)
			: base(OperationType.Global, operationCompilerFactory)
		{
		}

		protected override OperationResult Compile(GlobalOperation operation, ICompilationContext context)
		{
			var il = context.Il;
			Type globalType = context.LoadGlobal(operation.Name);
			// Var means the global's type is kept rather than forced to a declared one.
			if(operation.Type == ValueType.Var)
			{
				return ConvertCompilerHelper.ConvertToSystemType(il, globalType).ToOperationResult();
			}
			ValueType valueType = operation.Type;
			ConvertCompilerHelper.ConvertType(il, globalType, valueType.ToType());
			// The result comes from the declared type, not from the global's stored type.
			return valueType.ToOperationResultType();
		}
	}
}
