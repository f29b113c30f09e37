/*
 * Emits a null-tolerant trim of a string target. The compiled target is stored in a local and
 * tested; a non-null string is trimmed, either of the characters the operation lists or of
 * whitespace when the list is null or empty, and a null target yields null.
 */
using System;
using Kontur.Forms.Flash.Utils.Emit;
using GrEmit;
using Kontur.Forms.PropertiesCollector.Mechanics.Compile.Auxiliary;
using Kontur.Forms.PropertiesCollector.Mechanics.Compile.Suppliers;
using Kontur.Forms.PropertiesCollector.Mechanics.Dto.Auxiliary;
using Kontur.Forms.PropertiesCollector.Mechanics.Dto.Operations;

namespace Kontur.Forms.PropertiesCollector.Mechanics.Compile.OperationsCompilers
{
    internal class TrimOperationCompiler : OperationCompilerBase<TrimOperation>
    {
        public TrimOperationCompiler(IOperationCompilerFactory operationCompilerFactory)
            : base(OperationType.Trim, operationCompilerFactory)
        {
        }

        protected override OperationResult Compile(TrimOperation operation, ICompilationContext context)
        {
            var targetType = OperationCompilerFactory.Compile(operation.Target, context);
            if (targetType != OperationResult.String)
            {
                throw new NotSupportedException("Операцию 'trim' можно применять только к переменным типа 'string'");
            }
            GroboIL il = context.Il;

            // A local is needed because the target is read by the condition and again by the
            // then-branch.
            GroboIL.Local target = il.DeclareLocal(typeof(string), "target", false, true);
            il.Stloc(target);

            il.EmitIfThenElse(
                _ => il.Ldloc(target),
                _ =>
                {
                    il.Ldloc(target);
                    char[] trimChars = operation.TrimChars;
                    if (trimChars != null && trimChars.Length > 0)
                    {
                        // The trim characters are known while compiling, so the array is built
                        // into the IL: for '*' and '-' it emits a two-element char array and
                        // stores each character at its index, and "*-a-*" then trims to "a".
                        il.LoadNewArray(typeof (char), trimChars.Length);
                        for (var i = 0; i < trimChars.Length; i++)
                        {
                            char trimChar = trimChars[i];
                            // Dup keeps the array on the stack after Stelem consumes the array,
                            // index and value.
                            il.Dup();
                            il.Ldc_I4(i);
                            il.Ldc_I4(trimChar);
                            il.Stelem(typeof(char));
                        }
                        il.Call(typeof(string).GetMethod("Trim", new[] { typeof(char[])} ));
                    }
                    else
                    {
                        il.Call(typeof(string).GetMethod("Trim", new Type[0]));
                    }
                },
                _ =>
                {
                    il.Ldnull();
                });
            return OperationResult.String;
        }
    }
}
