/*
 * Emits IL for this.Field = Method(this.Field, this.Current), passing the accumulated and current
 * values to the aggregation method and storing the result back.
 */
using GrEmit;
using Kontur.Forms.PropertiesCollector.Mechanics.Compile.Emitters.Dto;

namespace Kontur.Forms.PropertiesCollector.Mechanics.Compile.Emitters.Aggr
{
    internal class DefaultAggrEmitter : IAggrEmitter
    {
        public void Emit(GroboIL il, FieldsContainer fieldsContainer, AggrInfo aggrInfo)
        {
            il.Ldarg(0);
            // The duplicated this stays under the call result as the target of the final Stfld.
            il.Dup();
            il.Ldfld(aggrInfo.Field);
            il.Ldarg(0);
            il.Ldfld(fieldsContainer.CurrentFieldInfo);
            il.Call(aggrInfo.Method);
            il.Stfld(aggrInfo.Field);
        }
    }
}
