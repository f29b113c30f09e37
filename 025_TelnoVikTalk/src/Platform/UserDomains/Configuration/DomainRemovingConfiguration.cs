/*
 * Holds the length of the domain-removal period, in days.
 */
namespace TelnoVik.Talk.Platform.UserDomains.Configuration
{
    public class DomainRemovingConfiguration
    {
        public int DomainRemovingPeriodInDays { get; init; }
    }
}
