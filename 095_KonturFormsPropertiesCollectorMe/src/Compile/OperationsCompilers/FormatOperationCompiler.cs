/*
 * Compiles a format operation into IL that yields a string. A lone string constant is loaded
 * directly. Otherwise a StringBuilder is constructed and the items are appended in order.
 * Constants are appended as they are, and each placeholder is loaded from the matched variables
 * and turned into a formatted string first. ToString then leaves the result on the stack. Any
 * other kind of item stops compilation.
 */
using System;
using System.Linq;
using System.Reflection;
using System.Text;
using GrEmit;
using GrEmit.Utils;
using Kontur.Forms.Flash.Utils.Emit;
using Kontur.Forms.PropertiesCollector.Mechanics.Compile.Auxiliary;
using Kontur.Forms.PropertiesCollector.Mechanics.Compile.Suppliers;
using Kontur.Forms.PropertiesCollector.Mechanics.Dto.Auxiliary;
using Kontur.Forms.PropertiesCollector.Mechanics.Dto.Operations;

namespace Kontur.Forms.PropertiesCollector.Mechanics.Compile.OperationsCompilers
{
	internal class FormatOperationCompiler : OperationCompilerBase<FormatOperation>
	{
		public FormatOperationCompiler(IOperationCompilerFactory operationCompilerFactory)
			: base(OperationType.Format, operationCompilerFactory)
		{
		}

		protected override OperationResult Compile(FormatOperation operation, ICompilationContext context)
		{
			#region  Simple case

			var il = context.Il;
			var formatItems = operation.FormatItems;
			// Only a single constant takes this shortcut. A single placeholder still goes through
			// the StringBuilder path below.
			if(formatItems.Count == 1)
			{
				var stringConstant = formatItems.Single() as StringConstant;
				if(stringConstant != null)
				{
					il.Ldstr(stringConstant.Value);
					return OperationResult.String;
				}
			}

			#endregion

			// The capacity is an estimate: the total constant length plus 10 characters per
			// placeholder. For example, "Sum: " (5) and " rub" (4) with one placeholder give 5 + 4
			// + 10 = 19. The builder can still grow past it.
			var capacity = formatItems.OfType<StringConstant>().Sum(x => x.Value.Length) + formatItems.Count(x => x is PlaceHolderAndFormat) * 10;
			il.Ldc_I4(capacity);
			il.Newobj(typeof(StringBuilder).GetConstructor(new[] {typeof(int)}));
			foreach (var formatItem in formatItems)
			{
				var stringConstant = formatItem as StringConstant;
				if(stringConstant != null)
				{
					il.Ldstr(stringConstant.Value);
					// Append returns the builder, so one builder reference stays on the stack for
					// the next item without a Dup.
					il.Call(typeof(StringBuilder).GetMethod("Append", new[] {typeof(string)}));
					continue;
				}
				var placeHolderAndFormat = formatItem as PlaceHolderAndFormat;
				if(placeHolderAndFormat != null)
				{
					// The placeholder is resolved against operation.Match. The type of the loaded
					// value decides how ConvertToStringFormat applies the item's format.
					var type = context.LoadVariable(placeHolderAndFormat.PlaceHolder, operation.Match, OperationCompilerFactory).ToType();
					StringifyCompilerHelper.ConvertToStringFormat(context.Il, type, placeHolderAndFormat.Format);
					il.Call(typeof(StringBuilder).GetMethod("Append", new[] {typeof(string)}));
					continue;
				}
				throw new NotSupportedException(string.Format("Unknown FormatItem of type '{0}'", formatItem.GetType()));
			}
			// ToString consumes the one builder reference left after the loop.
			il.Call(typeof(StringBuilder).GetMethod("ToString", Type.EmptyTypes));
			return OperationResult.String;
		}
	}
}
