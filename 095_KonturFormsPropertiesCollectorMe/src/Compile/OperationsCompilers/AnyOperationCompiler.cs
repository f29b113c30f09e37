/*
 * Compiles an 'any' operation into IL that walks a list of strings and leaves 1 on the stack as
 * soon as the predicate holds for an element, or 0 once every element has been tried. The list
 * expression and the predicate are both compiled through the factory. Around the predicate, the
 * context's function locals are swapped so the predicate sees the current element under the
 * service parameter name, and they are restored afterwards.
 */
using GrEmit;
using GrEmit.Utils;
using System.Collections.Generic;
using Kontur.Forms.PropertiesCollector.Mechanics.Compile.Suppliers;
using Kontur.Forms.PropertiesCollector.Mechanics.Dto.Operations;
using Kontur.Forms.Flash.Utils.Emit;
using Kontur.Forms.PropertiesCollector.Mechanics.Dto.Auxiliary;
using Kontur.Forms.PropertiesCollector.Mechanics.Compile.Auxiliary;
using Kontur.Forms.PropertiesCollector.Mechanics.Parse.AuxiliaryParsers;

namespace Kontur.Forms.PropertiesCollector.Mechanics.Compile.OperationsCompilers
{
    internal class AnyOperationCompiler : OperationCompilerBase<AnyOperation>
    {
        public AnyOperationCompiler(IOperationCompilerFactory operationCompilerFactory)
            : base(OperationType.Any, operationCompilerFactory)
        {
        }

        protected override Dto.Auxiliary.OperationResult Compile(AnyOperation operation, ICompilationContext context)
        {
            var il = context.Il;

            // The list operand is compiled first and must leave on the stack the List<string> that
            // the next store expects.
            OperationCompilerFactory.Compile(operation.List, context);
            var listVariable = il.DeclareLocal(typeof(List<string>));
            il.Stloc(listVariable);

            // The counter is set to zero explicitly, so the loop begins at the first element each
            // time this code runs.
            var i = il.DeclareLocal(typeof(int)); // переменная счетчика
            il.Ldc_I4(0);
            il.Stloc(i);
            var count = il.DeclareLocal(typeof(int)); // верхняя граница счетчика

            il.Ldloc(listVariable);
            il.Call(HackHelpers.GetProp<List<string>>(l => l.Count).GetMethod);
            // Count is read once, before the loop starts. With an empty list, the first bound
            // check jumps straight to pushing 0.
            il.Stloc(count);


            var beginLabel = il.DefineLabel("begin", true);
            var falseEndLabel = il.DefineLabel("falseEndLabel", true);
            il.MarkLabel(beginLabel);

            // если счетчик дошел до верхней границы
            il.Ldloc(i);
            il.Ldloc(count);
            il.Bge(falseEndLabel);

            // Сохранить в переменную item
            il.Ldloc(listVariable);
            il.Ldloc(i);
            il.Call(HackHelpers.GetMethodDefinition<List<string>>(l => l[0]));
            var item = il.DeclareLocal(typeof(string));
            il.Stloc(item);

            // Добавить item в локальные переменные
            var oldCurrentFuncLocals = context.CurrentFuncLocals;
            // The new dictionary holds only the current item, so while the predicate compiles it
            // can see no other function locals. Restoring the old dictionary afterwards lets the
            // operations compiled later use the outer ones again.
            context.CurrentFuncLocals = new Dictionary<string, GroboIL.Local>() { { FunctionParameter.ServiceParamName, item } };

            OperationCompilerFactory.Compile(operation.Predicate, context);

            // Вернуть старые значения в локальные переменные
            context.CurrentFuncLocals = oldCurrentFuncLocals;


            var label = il.DefineLabel("label", true);
            // Brfalse consumes the value the predicate left, and a false value moves on to the
            // next element.
            il.Brfalse(label);
            il.Ldc_I4(1);

            var endLabel = il.DefineLabel("endLabel", true);
            il.Br(endLabel);
            il.MarkLabel(label);

            // Example: for ["a","b"] with a predicate true only for "b", i=0 fails and lands here,
            // i becomes 1, and the next pass pushes 1.
            CompilerHelper.EmitIncrement(il, i);

            il.Br(beginLabel);
            il.MarkLabel(falseEndLabel);

            il.Ldc_I4(0);

            il.MarkLabel(endLabel);

            return Dto.Auxiliary.OperationResult.Bool;
        }
    }
}
