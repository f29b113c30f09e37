using Kontur.KELite.Api.Client.V1;

namespace Kontur.KELite.Api.Client
{
    /// <summary>
    /// What KELiteApiClient does, as its callers use it.
    /// </summary>
    public interface IKELiteApiClient
    {
        IKELiteApiV1Client V1 { get; }
    }
}
