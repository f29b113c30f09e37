using GrEmit;
using Kontur.Forms.PropertiesCollector.Mechanics.Compile.Emitters.Dto;

namespace Kontur.Forms.PropertiesCollector.Mechanics.Compile.Emitters.Aggr
{
    /// <summary>
    /// Emits the folding of one repeated element's value into an aggregate field.
    /// </summary>
    internal interface IAggrEmitter
    {
        void Emit(GroboIL il, FieldsContainer fieldsContainer, AggrInfo aggrInfo);
    }

    internal interface IAggrFuncFactory
    {
        IAggrEmitter Get(string aggrFunc);
    }
}
