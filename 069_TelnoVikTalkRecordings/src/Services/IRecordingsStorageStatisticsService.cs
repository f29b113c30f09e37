/*
 * Declares per-domain storage accounting: reading nullable free space, and incrementing or
 * decrementing size statistics for a single recording.
 */
using System.Threading.Tasks;

using TelnoVik.Talk.Platform.UserDomains.Domain;
using TelnoVik.Talk.Recordings.Domain;

namespace TelnoVik.Talk.Recordings.Services;

public interface IRecordingsStorageStatisticsService
{
    Task<int?> GetRecordingsFreeSpace(UserDomain domain);
    Task IncrementRecordingSizeStatistics(UserDomain domain, ConferenceRecording recording);
    Task DecrementRecordingSizeStatistics(UserDomain domain, ConferenceRecording recording);
}
