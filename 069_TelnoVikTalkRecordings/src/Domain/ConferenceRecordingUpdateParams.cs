/*
 * Read-only holder of an optional new title, description and obsolete anonymous-access flag, each
 * nullable, taken from its primary constructor.
 */
namespace TelnoVik.Talk.Recordings.Domain;

public class ConferenceRecordingUpdateParams(string? title, string? description, bool? allowAnonymousAccess)
{
    public string? Title => title;

    public string? Description => description;

    [Obsolete("Для изменения доступа по ссылке используйте PATCH api/recordings/{recordingKey}/access")]
    public bool? AllowAnonymousAccess => allowAnonymousAccess;
}
