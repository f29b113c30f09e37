/*
 * Compiles a string-normalizing operation: the target operand is compiled first, leaving a string
 * on the evaluation stack, which then becomes the sole argument of
 * StringExtensions.NormalizeString. A target of any other type is rejected while compiling, before
 * any call is emitted.
 */
using System;
using Kontur.Forms.PropertiesCollector.Mechanics.Compile.Auxiliary;
using Kontur.Forms.PropertiesCollector.Mechanics.Dto.Auxiliary;
using Kontur.Forms.PropertiesCollector.Mechanics.Dto.Operations;
using Kontur.Forms.Interoperability;
using Kontur.Forms.PropertiesCollector.Mechanics.Compile.Suppliers;

namespace Kontur.Forms.PropertiesCollector.Mechanics.Compile.OperationsCompilers
{
    internal class NormalizeOperationCompiler : OperationCompilerBase<NormalizeOperation>
    {
        public NormalizeOperationCompiler(IOperationCompilerFactory operationCompilerFactory)
            : base(OperationType.Normalize, operationCompilerFactory)
        {
        }

        protected override OperationResult Compile(NormalizeOperation operation, ICompilationContext context)
        {
            var targetType = OperationCompilerFactory.Compile(operation.Target, context);
            if (targetType != OperationResult.String)
            {
                throw new NotSupportedException("В операции 'NormalizeOperation' аргумент должен быть типа 'string'");
            }
            // The method is looked up by name alone, so the target string already on the stack
            // must match its single parameter; its return value is the operation's string result.
            context.Il.Call(typeof(StringExtensions).GetMethod("NormalizeString"));
            return OperationResult.String;
        }
    }
}
