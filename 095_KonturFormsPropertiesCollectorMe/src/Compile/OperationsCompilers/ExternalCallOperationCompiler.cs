/*
 * Compiles an external-call operation by handing the work to CompilerHelper.EmitMethodCall and
 * passing it callbacks. One callback compiles the call target, and another compiles each argument.
 * Each argument is converted to the type its parameter declares, so the values on the stack fit
 * the resolved signature.
 */
using System;
using Kontur.Forms.Flash.Utils.Emit;
using Kontur.Forms.PropertiesCollector.Mechanics.Compile.Auxiliary;
using Kontur.Forms.PropertiesCollector.Mechanics.Compile.Suppliers;
using Kontur.Forms.PropertiesCollector.Mechanics.Dto.Auxiliary;
using Kontur.Forms.PropertiesCollector.Mechanics.Dto.Operations;

namespace Kontur.Forms.PropertiesCollector.Mechanics.Compile.OperationsCompilers
{
	internal class ExternalCallOperationCompiler : OperationCompilerBase<ExternalCallOperation>
	{
		public ExternalCallOperationCompiler(IOperationCompilerFactory operationCompilerFactory)
			: base(OperationType.ExternalCall, operationCompilerFactory)
		{
		}

		protected override OperationResult Compile(ExternalCallOperation operation, ICompilationContext context)
		{
			// The target is compiled through a callback that reports its real type. The method
			// found is then emitted with a plain call instruction.
			return CompilerHelper.EmitMethodCall(context.Il, context.ModuleBuilder, context.NamespacePrefix, operation.MethodName, operation.Signature, () => OperationCompilerFactory.Compile(operation.Target, context).RealType, methodInfo => context.Il.Call(methodInfo), (parameterDescription, callParameter) =>
			{
				var operationResult = OperationCompilerFactory.Compile(callParameter, context);
				// The conversion is emitted right after each argument is compiled, so the argument
				// is in its final type before the next one is pushed.
				ConvertCompilerHelper.ConvertType(context.Il, operationResult.ToType(), parameterDescription.Type);
			}, operation.Parameters).ToOperationResult();
		}
	}
}
