/*
 * Names of the applications a detector can report; Unknown comes first and is therefore the enum's
 * default value.
 */
namespace TelnoVik.LIT.ReportsSender.Applications.Detectors
{
    public enum ApplicationName
    {
        Unknown,
        Configurator, 
        CreateAccount,
        DBSettings,
        FixDB,
        FssCertificateAssigner,
        Update,
        ReportsSender,
    }
}
