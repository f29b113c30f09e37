namespace Kontur.KELite.Api.Client.V1.Docflows
{
    using System;
    using POCOs;

    /// <summary>
    /// What DCMetaClient does, as its callers use it.
    /// </summary>
    public interface IDCMetaClient
    {
        int CreateOrUpdate(IDocflowKey docflowKey, DCMetaDTO dcMetaDto);
        DCMetaDTO Get(IDocflowKey docflowKey);
    }
}
