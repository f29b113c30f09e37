/*
 * Shared string constants naming two statistics, usable as the name that identifies a
 * DomainStatistics entry together with its domain id.
 */
namespace TelnoVik.Talk.Platform.UserDomains.StoredStatistics
{
    public class DomainStatisticsConstants
    {
        public const string RecordingSize = "recordingsSize";

        public const string RecordingsLowSpaceNotifiedLimitGb = "recordingsLowSpaceNotifiedLimitGb";
    }
}
