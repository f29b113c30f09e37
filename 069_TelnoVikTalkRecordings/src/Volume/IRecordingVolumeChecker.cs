/*
 * Declares a check that maps volume infos to checked results for removal.
 */
using System.Threading.Tasks;

namespace TelnoVik.Talk.Recordings.Volume;

public interface IRecordingVolumeChecker
{
    Task<CheckedRecordingVolumeInfo[]> CheckVolumesForRemoval(RecordingVolumeInfo[] volumes);
}
