/*
 * Search criteria for recordings in one user domain, with optional start-time bounds, paging that
 * defaults to skip 0 and top 30, and newest-first order.
 */
using TelnoVik.Talk.Platform.UserDomains.Domain;
using TelnoVik.Talk.Recordings.Domain;

namespace TelnoVik.Talk.Recordings.Models;

public record RecordingsSearchRequest(
    UserDomain Domain,
    string Query,
    string RoomName,
    string Title,
    DateTime? StartFrom,
    DateTime? StartTo,
    bool ExcludeNotFinished = false,
    int Skip = 0,
    int Top = 30,
    RecordingsOrderMode OrderMode = RecordingsOrderMode.ByTimeNewFirst
    );
