/*
 * Subproject and application name, which the service records join into package names.
 */
namespace Kontur.Forms.Deploy.Info
{
    public record FormsServiceIdentity(string Subproject, string ApplicationName);
}
