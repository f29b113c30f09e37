/*
 * A record holding one piece of conference content as a type plus an id; the empty constructor
 * leaves Id null.
 */
namespace TelnoVik.Talk.ConferencesHistory.Entities;

public record ConferenceContent
{
    public ConferenceContent()
    {
    }

    public ConferenceContent(ContentType type, string id)
    {
        Type = type;
        Id = id;
    }

    public ContentType Type { get; init; }
    public string? Id { get; init; }
}
