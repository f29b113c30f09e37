/*
 * Compiles 'jsonExcept'. The source must compile to a JsonHashSet. A new set is built with the
 * source's IgnoreNulls flag, and the output of Except (or of ExceptJsonEnumerable when the
 * elements to remove form an IJsonEnumerable) is added to it through AddRange. The new set is left
 * on the stack, and the result is reported as a JsonHashSet.
 */
using System;
using GrEmit;
using Kontur.Forms.PropertiesCollector.Mechanics.Compile.Suppliers;
using Kontur.Forms.PropertiesCollector.Mechanics.Dto.Auxiliary;
using Kontur.Forms.PropertiesCollector.Mechanics.Dto.Operations;
using Kontur.Forms.PropertiesCollector.Common.Interoperability;
using Kontur.Forms.PropertiesCollector.Mechanics.Compile.Auxiliary;

namespace Kontur.Forms.PropertiesCollector.Mechanics.Compile.OperationsCompilers
{
	internal class JsonExceptOperationCompiler : OperationCompilerBase<JsonExceptOperation>
	{
		public JsonExceptOperationCompiler(IOperationCompilerFactory operationCompilerFactory)
			: base(OperationType.JsonExcept, operationCompilerFactory)
		{
		}

		protected override OperationResult Compile(JsonExceptOperation operation, ICompilationContext context)
		{
			var il = context.Il;
			OperationResult sourceResult = OperationCompilerFactory.Compile(operation.Source, context);
			// Any other source, such as a jsonList, fails with a message naming the type that
			// arrived.
			if(sourceResult != OperationResult.JsonHashSet)
			{
				throw new InvalidOperationException(string.Format("Недопустимый тип первого аргумента операции 'jsonExcept'. Ожидался 'jsonHashSet', пришел '{0}'", sourceResult));
			}
			// The source goes into a local because it is needed twice: once to read IgnoreNulls
			// and once as the first argument of the except call.
			var hashSetLocal = il.DeclareLocal(sourceResult.RealType);
			il.Stloc(hashSetLocal);
			il.Ldloc(hashSetLocal);
			il.Ldfld(typeof(JsonHashSet).GetField("IgnoreNulls"));
			il.Newobj(sourceResult.RealType.GetConstructor(new[] {typeof(bool)}));
			// The stack trace from here is: [new, new], then the source is pushed, then the
			// elements, and the except call leaves [new, new, difference]. AddRange then consumes
			// one copy of the new set and the difference, which leaves [new].
			il.Dup();

			il.Ldloc(hashSetLocal);
			OperationResult elementsResult = OperationCompilerFactory.Compile(operation.ElementsToRemove, context);
			// The method is chosen from the compile-time type of the elements to remove. A JSON
			// collection uses ExceptJsonEnumerable, and anything else uses Except.
			var method = typeof(IJsonEnumerable).IsAssignableFrom(elementsResult.RealType) ? typeof(IJsonEnumerable).GetMethod("ExceptJsonEnumerable") : typeof(IJsonEnumerable).GetMethod("Except");
			// Both methods are instantiated with object as the element type.
			il.Call(method.MakeGenericMethod(typeof(object)));
			il.Call(typeof(IJsonEnumerable).GetMethod("AddRange").MakeGenericMethod(typeof(object)));
			return sourceResult;
		}
	}
}
