/*
 * Settings object with one day count for domain removal, which is 0 when unset.
 */
namespace TelnoVik.Talk.UserDomains.Configuration;

public class DomainRemovingConfiguration
{
    public int DomainRemovingPeriodInDays { get; set; }
}
