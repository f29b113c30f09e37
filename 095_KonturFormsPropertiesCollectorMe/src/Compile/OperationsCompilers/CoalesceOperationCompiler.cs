/*
 * Compiles a 'coalesce' operation into IL that evaluates operands left to right and stops at the
 * first non-null one. Each value is stored in one shared local, which is loaded at the end. All
 * operands must have the same type as the first.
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
    internal class CoalesceOperationCompiler : OperationCompilerBase<CoalesceOperation>
    {
        public CoalesceOperationCompiler(IOperationCompilerFactory operationCompilerFactory)
            : base(OperationType.Coalesce, operationCompilerFactory)
        {
        }

        protected override Dto.Auxiliary.OperationResult Compile(CoalesceOperation operation, ICompilationContext context)
        {
            // At least two operands are required. A single operand would make the operation a
            // plain pass-through.
            if (operation.Operands.Count < 2)
                throw new InvalidOperationException("У операции 'coalesce' должно быть больше одного операнда");

            var il = context.Il;
            var endLabel = il.DefineLabel("end");

            var currentResult = OperationCompilerFactory.Compile(operation.Operands[0], context);

            // The type of the first operand fixes the type of the local. Every later operand is
            // checked against it.
            var local = il.DeclareLocal(currentResult.ToType());

            il.Stloc(local);
            il.IsNotNull(local);
            il.Brtrue(endLabel);

            // Every operand is compiled, but at run time the later ones are skipped once a
            // non-null value is found. Example: for (a, b, c) with a null and b = 5, a is stored,
            // b is computed and stored, and 5 is loaded without c being evaluated.
            for (int i = 1; i < operation.Operands.Count; i++)
            {
                currentResult = OperationCompilerFactory.Compile(operation.Operands[i], context);
                if (local.Type != currentResult.ToType())
                    throw new InvalidOperationException($"У операндов оператора 'coalesce' должен быть одинаковый тип (type1='{local.Type}', type2='{currentResult.ToType()}')");
                il.Stloc(local);
                il.IsNotNull(local);
                il.Brtrue(endLabel);
            }

            il.MarkLabel(endLabel);
            // When every operand is null, the local holds the last operand's null.
            il.Ldloc(local);
            return local.Type.ToOperationResult();
        }
    }
}
