/*
 * Emits IL that stores the current value into the aggregate field only when the parent count
 * equals 1, so the aggregate keeps the value of the first element. The first delegate builds the
 * count == 1 test and the second the assignment.
 */
using Kontur.Forms.Flash.Utils.Emit;
using Kontur.Forms.PropertiesCollector.Mechanics.Compile.Emitters.Dto;

namespace Kontur.Forms.PropertiesCollector.Mechanics.Compile.Emitters.Aggr
{
    internal class FirstAggrEmitter : IAggrEmitter
    {
        public void Emit(GrEmit.GroboIL il, FieldsContainer fieldsContainer, AggrInfo aggrInfo)
        {
            var fieldInfo = aggrInfo.Field;
            CompilerHelper.EmitIfThen(
                il,
                _il =>
                {
                    _il.Ldarg(0);
                    _il.Ldfld(fieldsContainer.CountParentFieldInfo);
                    ConvertCompilerHelper.ConvertType(_il, typeof(decimal?), typeof(decimal));
                    CompilerHelper.LoadDecimal(_il, 1);
                    // The lambda serves only to obtain decimal's equality operator; the operands
                    // are the converted count and the constant 1 pushed above.
                    _il.Call(GrEmit.Utils.HackHelpers.GetMethodDefinition((decimal x) => x == 0));
                },
                _il =>
                {
                    // Two this loads: the first is the Stfld target, the second is consumed by the
                    // Ldfld of the current value.
                    _il.Ldarg(0);
                    _il.Ldarg(0);
                    _il.Ldfld(fieldsContainer.CurrentFieldInfo);
                    _il.Stfld(fieldInfo);
                }
            );
        }
    }
}
