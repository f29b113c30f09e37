/*
 * Maps three public search request shapes onto internal search requests bound to a user domain.
 * Domain-wide requests keep their query and title, force ExcludeNotFinished on and leave RoomName
 * null. The room request does the reverse: it fixes the room, clears query and title, and lets the
 * caller decide about unfinished recordings.
 */
using TelnoVik.Talk.Platform.UserDomains.Domain;
using TelnoVik.Talk.Recordings.Models;

namespace TelnoVik.Talk.Recordings.Extensions;

public static class RecordingsSearchRequestExtensions
{
    /// <summary>
    /// Offset paging, with Skip and Top copied straight across.
    /// </summary>
    public static RecordingsSearchRequestV1 ToRecordingsSearchRequest(this TalkDomainRecordingsSearchRequestV1 request, UserDomain domain)
    {
        var result = new RecordingsSearchRequestV1
            {
                Domain = domain,
                Query = request.Query,
                RoomName = null,
                Title = request.Title,
                StartFrom = request.StartFrom,
                StartTo = request.StartTo,
                ExcludeNotFinished = true,
                Skip = request.Skip,
                Top = request.Top,
                OrderMode = request.OrderMode
            };
        return result;
    }

    /// <summary>
    /// Token paging, where PageTokenString takes the place of Skip.
    /// </summary>
    public static RecordingsSearchRequestV2 ToRecordingsSearchRequest(this TalkDomainRecordingsSearchRequestV2 request, UserDomain domain)
    {
        var result = new RecordingsSearchRequestV2
            {
                Domain = domain,
                Query = request.Query,
                RoomName = null,
                Title = request.Title,
                StartFrom = request.StartFrom,
                StartTo = request.StartTo,
                PageTokenString = request.PageTokenString,
                ExcludeNotFinished = true,
                Top = request.Top,
                OrderMode = request.OrderMode
            };
        return result;
    }

    /// <summary>
    /// Field names differ here: FromDate and ToDate become StartFrom and StartTo, and Take becomes
    /// Top.
    /// </summary>
    public static RecordingsSearchRequestV1 ToRecordingsSearchRequest(this TalkRoomRecordingsSearchRequest request, UserDomain domain, string roomName, bool excludeNotFinished)
    {
        var result = new RecordingsSearchRequestV1
            {
                Domain = domain,
                Query = null,
                RoomName = roomName,
                Title = null,
                StartFrom = request.FromDate,
                StartTo = request.ToDate,
                ExcludeNotFinished = excludeNotFinished,
                Skip = request.Skip,
                Top = request.Take,
                OrderMode = request.OrderMode
            };
        return result;
    }
}
