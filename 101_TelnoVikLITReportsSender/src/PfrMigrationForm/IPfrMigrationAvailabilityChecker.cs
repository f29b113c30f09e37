/*
 * One parameterless boolean check of whether migration is available.
 */
namespace TelnoVik.LIT.ReportsSender.PfrMigrationForm
{
    public interface IPfrMigrationAvailabilityChecker
    {
        bool IsAvailable();
    }
}
