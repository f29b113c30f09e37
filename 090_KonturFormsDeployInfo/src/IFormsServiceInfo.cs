namespace Kontur.Forms.Deploy.Info
{
    /// <summary>
    /// What deployment needs to know of a Forms service, whatever its kind.
    /// </summary>
    public interface IFormsServiceInfo
    {
        FormsServiceIdentity Identity { get; }
        string PackageName { get; }
        string CSProjPath { get; }
        string HoustonApplicationPath { get; }
    }
}
