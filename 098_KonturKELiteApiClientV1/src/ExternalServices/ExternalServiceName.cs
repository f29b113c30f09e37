namespace Kontur.KELite.Api.Client.V1.ExternalServices
{
    /// <summary>The outside services whose addresses the API gives (see ExternalServicesClient.GetUriFor).</summary>
    public enum ExternalServiceName
    {
        RichReporting,
        KELiteWebEditor,
        DCApiV1,
        DCApiV2,
        Auth,
        PrintService,
        PfrChecker,
        WarrantWebEditor
    }
}
