using System;
using GrEmit;

namespace Kontur.Forms.PropertiesCollector.Mechanics.Compile.Auxiliary
{
    internal static class ControlsTreeCompilationEmitHelper
    {
        /// <summary>
        /// Takes the string on the stack and emits one branch a value: the branch of the value the
        /// string equals runs, then the code goes on after all branches; with no equal value none
        /// runs.
        /// </summary>
        public static void EmitIfs(GroboIL il, string[] values, Action<GroboIL, int, string> emitBranch)
        {
            var key = il.DeclareLocal(typeof(string), "key");
            il.Stloc(key);
            var end = il.DefineLabel("endIfs");
            for (var i = 0; i < values.Length; i++)
            {
                var next = il.DefineLabel("nextIf");
                il.Ldloc(key);
                il.Ldstr(values[i]);
                il.Call(typeof(string).GetMethod(nameof(string.Equals), new[] {typeof(string), typeof(string)}));
                il.Brfalse(next);
                emitBranch(il, i, values[i]);
                il.Br(end);
                il.MarkLabel(next);
            }

            il.MarkLabel(end);
        }
    }
}
