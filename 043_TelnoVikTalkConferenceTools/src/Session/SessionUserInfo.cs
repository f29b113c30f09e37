/*
 * JSON shapes for participant data carried in presence. SessionUserInfo wraps a UserInfo with
 * stats, region, codec and mute fields, and gives region and codec list defaults.
 */
using System.Text.Json.Serialization;

namespace TelnoVik.Talk.ConferenceTools.Session;

public class SessionUserInfo
{
    public string StatsId { get; set; }
    public string Region { get; set; } = "kontur";
    public string CodecList { get; set; } = "vp8,h264,vp9,av1";
    public string SipNumber { get; set; }
    public bool Muted { get; set; }
    public UserInfo UserInfo { get; set; }
}

public class UserInfo
{
    /// <summary>
    /// Maps the JSON field "id" to Key. UserSession reads the other fields case-insensitively.
    /// </summary>
    [JsonPropertyName("id")]
    public string Key { get; set; }

    public string FirstName { get; set; }
    public string LastName { get; set; }
    public string MiddleName { get; set; }
    public string Post { get; set; }
    public string InnerPhone { get; set; }
    public string ProfileUrl { get; set; }
    public string AvatarUrl { get; set; }
    public bool IsAnonymous { get; set; }
}
