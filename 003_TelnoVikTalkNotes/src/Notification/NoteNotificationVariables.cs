/*
 * Holds named values for a note notification in a dictionary, with string properties over fixed
 * keys, so the same data can be read by key or by property.
 */
namespace TelnoVik.Talk.Notes.Notification;

public class NoteNotificationVariables : Dictionary<string, object?>
{
    public string? Subject
    {
        // The indexer throws KeyNotFoundException if the key was never set. A stored null yields
        // null, and any other object is turned into text by ToString. The same holds for every
        // property here.
        get => this["Subject"]?.ToString();
        set => this["Subject"] = value;
    }

    public string? CreatedBy
    {
        get => this["CreatedBy"]?.ToString();
        set => this["CreatedBy"] = value;
    }

    public string? ConferenceStartDate
    {
        get => this["ConferenceStartDate"]?.ToString();
        set => this["ConferenceStartDate"] = value;
    }

    public string? ConferenceTitle
    {
        get => this["ConferenceTitle"]?.ToString();
        set => this["ConferenceTitle"] = value;
    }

    public string? Title
    {
        get => this["Title"]?.ToString();
        set => this["Title"] = value;
    }

    public string? Text
    {
        get => this["Text"]?.ToString();
        set => this["Text"] = value;
    }

    public string? Url
    {
        get => this["Url"]?.ToString();
        set => this["Url"] = value;
    }
}
