/*
 * Compiles a member read. The target is compiled first, which leaves the object on the stack and
 * gives its real type. A field or property of the named member is then read from it. The value
 * read is passed through ConvertToNullable, and the type that returns becomes the result.
 */
using System;
using Kontur.Forms.Flash.Utils.Emit;
using Kontur.Forms.PropertiesCollector.Mechanics.Compile.Auxiliary;
using Kontur.Forms.PropertiesCollector.Mechanics.Compile.Suppliers;
using Kontur.Forms.PropertiesCollector.Mechanics.Dto.Auxiliary;
using Kontur.Forms.PropertiesCollector.Mechanics.Dto.Operations;

namespace Kontur.Forms.PropertiesCollector.Mechanics.Compile.OperationsCompilers
{
	internal class GetOperationCompiler : OperationCompilerBase<GetOperation>
	{
		public GetOperationCompiler(IOperationCompilerFactory operationCompilerFactory)
			: base(OperationType.Get, operationCompilerFactory)
		{
		}

		protected override OperationResult Compile(GetOperation operation, ICompilationContext context)
		{
			var il = context.Il;
			Type type = OperationCompilerFactory.Compile(operation.Target, context).RealType;
			// A leading '#' becomes '@', so "#name" is read as member "@name". Any other source
			// name is used unchanged.
			var fieldName = operation.Source.StartsWith("#") ? "@" + operation.Source.Substring(1) : operation.Source;
			Type realType = CompilerHelper.EmitGetFieldOrProperty(il, type, fieldName);
			// The result type comes from the conversion, not from the member's declared type.
			return ConvertCompilerHelper.ConvertToNullable(il, realType).ToOperationResult();
		}
	}
}
