/*
 * Decides which recording volumes may be removed. The recordings named by the volumes are loaded
 * in one batched query, and their domains in a second. Each volume is then checked against its
 * recording's upload status. Volumes that fail a check are logged and left out, so the result
 * holds only removable volumes, each flagged CanBeDeleted true.
 */
using Backyard.Data;
using Backyard.Data.Extensions;

using Microsoft.Extensions.Logging;

using TelnoVik.Talk.Broadcasting;
using TelnoVik.Talk.Common.Log;
using TelnoVik.Talk.Platform.UserDomains.Data;
using TelnoVik.Talk.Platform.UserDomains.Domain;
using TelnoVik.Talk.Recordings.Domain;

namespace TelnoVik.Talk.Recordings.Volume;

public class RecordingVolumeChecker : IRecordingVolumeChecker
{
    public RecordingVolumeChecker(IRepository<ConferenceRecording> recordsRepository,
                                  IUserDomainRepository domainsRepository,
                                  ILogger<RecordingVolumeChecker> logger)
    {
        _recordsRepository = recordsRepository;
        _domainsRepository = domainsRepository;
        _logger = logger;
    }

    public async Task<CheckedRecordingVolumeInfo[]> CheckVolumesForRemoval(RecordingVolumeInfo[] volumes)
    {
        // Volumes with no recording id are left out of the query; they later fall into the
        // unknown-recording branch.
        var recordingIds = volumes.Select(c => c.RecordingId).Where(id => !string.IsNullOrEmpty(id)).ToArray();
        var foundRecordings = await _recordsRepository.GetAll().Where(i => recordingIds.Contains(i.Id)).ToDictionaryAsync(i => i.Id, i => i);
        var domainIds = foundRecordings.Values.Select(i => i.DomainId);
        var domains = await _domainsRepository.GetAll().Where(i => domainIds.Contains(i.Id)).ToDictionaryAsync(i => i.Id, i => i);
        var validRecordings = new List<CheckedRecordingVolumeInfo>();
        foreach (var volume in volumes)
        {
            // Attaches the volume's recording id to every log entry written during this iteration.
            using var _ = LogContextScope.Create(("recordingId", volume.RecordingId));
            _logger.LogInformation("Обработка volume-а {volumeName}", volume.VolumeName);
            // A null id is replaced so the lookup cannot throw; empty ids were never queried, so
            // such a volume finds no recording.
            foundRecordings.TryGetValue(volume.RecordingId ?? string.Empty, out var recording);
            if (recording == null)
            {
                _logger.LogWarning("Volume не может быть удален у неизвестной записи");
                continue;
            }
            domains.TryGetValue(recording.DomainId, out var domain);
            if (domain == null)
            {
                _logger.LogWarning("Volume не может быть удален у записи с неизвестным доменом {domainId}", recording.DomainId);
                continue;
            }
            // Error keeps the volume. Complete and Cancelled allow removal. Any other status, such
            // as Waiting, allows removal only for an audio volume whose recording has AudioEmpty
            // set; a video volume of a Waiting recording is kept.
            switch (recording.UploadStatus)
            {
            case MediaUploadStatus.Error:
                _logger.LogInformation("Volume не может быть удален у записи в ошибочном статусе");
                continue;
            case MediaUploadStatus.Complete:
            case MediaUploadStatus.Cancelled:
                break;
            default:
                if (volume.VolumeTypes != Constants.VolumeTypes.Audio || !recording.AudioEmpty)
                    continue;
                break;
            }
            // Rejected volumes are never added, so every entry returned has the flag set to true.
            validRecordings.Add(new CheckedRecordingVolumeInfo(volume.RecordingId, volume.VolumeName, true));
        }
        return validRecordings.ToArray();
    }

    private readonly IRepository<ConferenceRecording> _recordsRepository;
    private readonly IUserDomainRepository _domainsRepository;
    private readonly ILogger<RecordingVolumeChecker> _logger;
}

public record RecordingVolumeInfo(string RecordingId, string VolumeName, Constants.VolumeTypes VolumeTypes);

public record CheckedRecordingVolumeInfo(string RecordingId, string VolumeName, bool CanBeDeleted);
