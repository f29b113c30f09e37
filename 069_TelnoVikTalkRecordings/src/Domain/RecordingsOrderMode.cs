/*
 * Sort orders for recording lists; Unknown is the zero default value.
 */
namespace TelnoVik.Talk.Recordings.Domain;

public enum RecordingsOrderMode
{
    Unknown = 0,

    ByTitle = 1,
    ByTimeNewFirst = 2,
    ByTimeOldFirst = 3,
    BySizeBigFirst = 4,
    BySizeSmallFirst = 5,
}
