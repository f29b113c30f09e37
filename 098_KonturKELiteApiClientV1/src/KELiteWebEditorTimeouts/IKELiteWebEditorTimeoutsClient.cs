using System;
using Kontur.KELite.Api.Client.V1.KELiteWebEditorTimeouts.POCOs;

namespace Kontur.KELite.Api.Client.V1.KELiteWebEditorTimeouts
{
    /// <summary>
    /// What KELiteWebEditorTimeoutsClient does, as its callers use it.
    /// </summary>
    public interface IKELiteWebEditorTimeoutsClient
    {
        KELiteWebEditorTimeoutsDTO Get();
    }
}
