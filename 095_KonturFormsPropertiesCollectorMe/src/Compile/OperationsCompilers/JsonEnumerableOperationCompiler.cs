/*
 * Emits construction of a JsonList or JsonHashSet and fills it from the targets. The collection is
 * created with the operation's IgnoreNulls flag. Each target is compiled in turn and added. A
 * target whose compiled type is a one-argument generic IEnumerable<T> is added element by element
 * through AddRange<T>, and any other target is added as one item through Add<T>. The collection
 * type is the result.
 */
using System;
using System.Linq;
using Kontur.Forms.Flash.Utils.Emit;
using Kontur.Forms.PropertiesCollector.Common.Interoperability;
using Kontur.Forms.PropertiesCollector.Mechanics.Compile.Auxiliary;
using Kontur.Forms.PropertiesCollector.Mechanics.Compile.Suppliers;
using Kontur.Forms.PropertiesCollector.Mechanics.Dto.Auxiliary;
using Kontur.Forms.PropertiesCollector.Mechanics.Dto.Operations;

namespace Kontur.Forms.PropertiesCollector.Mechanics.Compile.OperationsCompilers
{
	internal class JsonEnumerableOperationCompiler : OperationCompilerBase<JsonEnumerableOperation>
	{
		public JsonEnumerableOperationCompiler(IOperationCompilerFactory operationCompilerFactory)
			: base(OperationType.JsonEnumerable, operationCompilerFactory)
		{
		}

		protected override OperationResult Compile(JsonEnumerableOperation operation, ICompilationContext context)
		{
			var il = context.Il;
			Type jsonType;
			if(operation.Type == JsonEnumerableType.JsonList)
			{
				jsonType = typeof(JsonList);
			}
			else if(operation.Type == JsonEnumerableType.JsonHashSet)
			{
				jsonType = typeof(JsonHashSet);
			}
			else
			{
				// Any other enumerable kind stops compilation.
				throw new InvalidOperationException();
			}
			il.LoadBool(operation.IgnoreNulls);
			il.Newobj(jsonType.GetConstructor(new[] {typeof(bool)}));
			foreach(var o in operation.Targets)
			{
				// Dup leaves a second reference to the collection below the element, so the
				// collection is still on the stack after the Add or AddRange call. After the loop,
				// one reference remains as the result.
				il.Dup();
				Type elementType = OperationCompilerFactory.Compile(o, context).RealType;
				var genericArguments = elementType.GetGenericArguments();
				// For example, List<string> has one generic argument and implements
				// IEnumerable<string>, so it goes to AddRange<string>. Dictionary<K,V> has two
				// arguments, and a non-generic type has none, so both are added whole via Add.
				if(genericArguments.Length == 1 && typeof(System.Collections.Generic.IEnumerable<>).MakeGenericType(genericArguments).IsAssignableFrom(elementType))
				{
					Type underlyingType = genericArguments.Single();
					il.Call(jsonType.GetMethod("AddRange").MakeGenericMethod(underlyingType));
				}
				else
				{
					il.Call(jsonType.GetMethod("Add").MakeGenericMethod(elementType));
				}
			}
			return jsonType.ToOperationResult();
		}
	}
}
