/*
 * Factory returning the concrete PfrMigrationForm class rather than an interface.
 */
namespace TelnoVik.LIT.ReportsSender.PfrMigrationForm
{
    public interface IPfrMigrationFormFactory
    {
        PfrMigrationForm Create();
    }
}
