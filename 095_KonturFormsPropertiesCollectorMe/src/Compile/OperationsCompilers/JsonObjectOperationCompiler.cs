/*
 * Emits construction of a JsonObject with the operation's IgnoreNulls flag and then adds each
 * key/value pair in order. Every key must compile to a string. Each value's real type becomes the
 * generic argument of the Add call.
 */
using System;
using Kontur.Forms.Flash.Utils.Emit;
using Kontur.Forms.PropertiesCollector.Mechanics.Compile.Suppliers;
using Kontur.Forms.PropertiesCollector.Mechanics.Dto.Auxiliary;
using Kontur.Forms.PropertiesCollector.Mechanics.Dto.Operations;
using Kontur.Forms.PropertiesCollector.Common.Interoperability;
using Kontur.Forms.PropertiesCollector.Mechanics.Compile.Auxiliary;

namespace Kontur.Forms.PropertiesCollector.Mechanics.Compile.OperationsCompilers
{
	internal class JsonObjectOperationCompiler : OperationCompilerBase<JsonObjectOperation>
	{
		public JsonObjectOperationCompiler(IOperationCompilerFactory operationCompilerFactory)
			: base(OperationType.JsonObject, operationCompilerFactory)
		{
		}

		protected override OperationResult Compile(JsonObjectOperation operation, ICompilationContext context)
		{
			var il = context.Il;
			il.LoadBool(operation.IgnoreNulls);
			il.Newobj(typeof(JsonObject).GetConstructor(new[] {typeof(bool)}));
			foreach(var kvp in operation.Kvps)
			{
				// Dup keeps a reference to the object on the stack after Add consumes the
				// duplicated reference, the key and the value.
				il.Dup();
				// The key is compiled before the value, so the stack order is object, key, value.
				// A key that does not compile to a string throws.
				if(OperationCompilerFactory.Compile(kvp.Key, context).OperationResultType != OperationResultType.String)
				{
					throw new InvalidOperationException();
				}
				var operationResult = OperationCompilerFactory.Compile(kvp.Value, context);
				var method = typeof(JsonObject).GetMethod("Add").MakeGenericMethod(operationResult.RealType);
				il.Call(method);
			}
			return OperationResult.JsonObject;
		}
	}
}
