/*
 * Compiles a 'choose' operation into a chain of branches, each with an optional 'if' and a 'then'.
 * The first condition whose 'if' is true, or that has no 'if', stores its 'then' value into one
 * shared local. Control then jumps to a common end, where that local is loaded. Every 'then' must
 * produce the same type as the first one.
 */
using GrEmit;
using System;
using Kontur.Forms.Flash.Utils.Emit;
using Kontur.Forms.PropertiesCollector.Mechanics.Dto.Operations;
using Kontur.Forms.PropertiesCollector.Mechanics.Compile.Suppliers;
using Kontur.Forms.PropertiesCollector.Mechanics.Dto.Auxiliary;
using Kontur.Forms.PropertiesCollector.Mechanics.Compile.Auxiliary;

namespace Kontur.Forms.PropertiesCollector.Mechanics.Compile.OperationsCompilers
{
    internal class ChooseOperationCompiler : OperationCompilerBase<ChooseOperation>
    {
        public ChooseOperationCompiler(IOperationCompilerFactory operationCompilerFactory)
            : base(OperationType.Choose, operationCompilerFactory)
        {
        }

        protected override Dto.Auxiliary.OperationResult Compile(ChooseOperation operation, ICompilationContext context)
        {
            var il = context.Il;
            // Rejected here at compile time, because with no conditions the result local would
            // never be declared.
            if (operation.Conditions.Count < 1)
                throw new InvalidOperationException("У операции 'choose' должно быть больше нуля операндов");

            var endLabel = il.DefineLabel("end");
            GroboIL.Local resultVar = null;

            for (int i = 0; i < operation.Conditions.Count; i++)
            {
                var condition = operation.Conditions[i];
                var trueLabel = il.DefineLabel("true");
                var falseLabel = il.DefineLabel("false");

                // A condition without an 'if' falls straight into its 'then', so it acts as an
                // else branch that catches anything reaching it.
                if (condition.IfOperation != null)
                {
                    var ifResult = OperationCompilerFactory.Compile(condition.IfOperation, context);
                    if (ifResult != Dto.Auxiliary.OperationResult.Bool)
                        throw new InvalidOperationException($"The results type of 'if' node must be 'boolean', but was '{ifResult}'");
                    il.Brtrue(trueLabel);
                    il.Br(falseLabel);
                }

                il.MarkLabel(trueLabel);
                var thenResult = OperationCompilerFactory.Compile(condition.ThenOperation, context);
                // The first 'then' fixes the result type. For example, a decimal? first branch
                // followed by a string branch throws below.
                if (i == 0)
                    resultVar = il.DeclareLocal(thenResult.ToType());
                if (resultVar.Type != thenResult.ToType())
                    throw new InvalidOperationException(
                        $"The results type of 'then' node and 'else' node must be the same, but was '{resultVar.Type.ToOperationResult()}' and '{thenResult.ToType().ToOperationResult()}'");
                il.Stloc(resultVar);
                il.Br(endLabel);
                // The false label sits right after this branch, so a failed 'if' continues with
                // the next condition. If every condition has an 'if' and none is true, control
                // falls through to the end and loads whatever the local already holds.
                il.MarkLabel(falseLabel);
            }

            il.MarkLabel(endLabel);
            il.Ldloc(resultVar);
            return resultVar.Type.ToOperationResult();
        }
    }
}
