namespace Kontur.Forms.PropertiesCollector.Mechanics.Dto.Auxiliary.Infos
{
    /// <summary>
    /// A calculated variable compiled into a local of the emitted method, with its result type.
    /// </summary>
    internal class CompilationVarInfo
    {
        public CompilationVarInfo(GrEmit.GroboIL.Local local, OperationResult resultType)
        {
            Local = local;
            ResultType = resultType;
        }

        public GrEmit.GroboIL.Local Local { get; }
        public OperationResult ResultType { get; }
    }
}
