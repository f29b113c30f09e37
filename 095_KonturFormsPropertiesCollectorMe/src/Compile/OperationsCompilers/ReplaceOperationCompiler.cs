/*
 * Emits a null- and empty-tolerant string.Replace on the target. The target stays on the
 * evaluation stack throughout; a null target or a null or empty old value jumps straight to the
 * end label, leaving the target itself as the result, and otherwise the old and new values are
 * pushed and Replace produces the new string.
 */
using System;
using GrEmit;
using Kontur.Forms.PropertiesCollector.Mechanics.Compile.Auxiliary;
using Kontur.Forms.PropertiesCollector.Mechanics.Compile.Suppliers;
using Kontur.Forms.PropertiesCollector.Mechanics.Dto.Auxiliary;
using Kontur.Forms.PropertiesCollector.Mechanics.Dto.Operations;

namespace Kontur.Forms.PropertiesCollector.Mechanics.Compile.OperationsCompilers
{
    internal class ReplaceOperationCompiler : OperationCompilerBase<ReplaceOperation>
    {
        public ReplaceOperationCompiler(IOperationCompilerFactory operationCompilerFactory)
            : base(OperationType.Replace, operationCompilerFactory)
        {
        }

        protected override OperationResult Compile(ReplaceOperation operation, ICompilationContext context)
        {
            var targetType = OperationCompilerFactory.Compile(operation.Target, context);
            if (targetType != OperationResult.String)
            {
                throw new NotSupportedException("В операции 'replace' все аргументы должны быть типа 'string'");
            }
            GrEmit.GroboIL il = context.Il;
            GrEmit.GroboIL.Label endLabel = il.DefineLabel("end");
            // Dup keeps one copy of the target as the result while Brfalse consumes the other, so
            // a null target ends with null on the stack.
            il.Dup();
            il.Brfalse(endLabel);
            var oldValueType = OperationCompilerFactory.Compile(operation.OldValue, context);
            if (oldValueType != OperationResult.String)
            {
                throw new NotSupportedException("В операции 'replace' все аргументы должны быть типа 'string'");
            }
            // The old value is kept in a local because it is tested with IsNullOrEmpty and then
            // loaded again as Replace's first argument.
            GrEmit.GroboIL.Local oldValue = il.DeclareLocal(typeof(string), "oldValue", false, true);
            il.Stloc(oldValue);
            il.Ldloc(oldValue);
            il.Call(typeof (string).GetMethod("IsNullOrEmpty"));
            // string.Replace throws for a null or empty old value, so that case skips it and keeps
            // the target unchanged: "a-b" with old "" stays "a-b", while old "-" and new "+" give
            // "a+b".
            il.Brtrue(endLabel);
            il.Ldloc(oldValue);
            var newValueType = OperationCompilerFactory.Compile(operation.NewValue, context);
            if (newValueType != OperationResult.String)
            {
                throw new NotSupportedException("В операции 'replace' все аргументы должны быть типа 'string'");
            }
            il.Call(typeof (string).GetMethod("Replace", new[] {typeof (string), typeof (string)}));
            il.MarkLabel(endLabel);
            return OperationResult.String;
        }
    }
}
