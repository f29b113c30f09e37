/*
 * Holds a jobs service's identity and paths; its package name joins them, e.g. Forms.A.B.
 */
namespace Kontur.Forms.Deploy.Info
{
    public record FormsJobsServiceInfo(FormsServiceIdentity Identity, string CSProjPath, string HoustonApplicationPath)
        : IFormsServiceInfo
    {
        public string PackageName => $"Forms.{Identity.Subproject}.{Identity.ApplicationName}";
    }
}
