/*
 * Holds a statistic name for use as the Name key of DomainStatistics documents.
 */
namespace TelnoVik.Talk.UserDomains.StoredStatistics;

public class DomainStatisticsConstants
{
    public const string RecordingSize = "recordingsSize";
}
