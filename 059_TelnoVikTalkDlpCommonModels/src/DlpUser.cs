using System.Text.Json.Serialization;

namespace TelnoVik.Talk.Dlp.Common.Models;

/// <summary>
/// A participant as recorded in events; all five members are required at construction.
/// </summary>
public sealed class DlpUser
{
    public required string UserId { get; init; }
    public required string Login { get; init; }
    public required string Email { get; init; }
    public required string Name { get; init; }
    /// <summary>
    /// Required, so the enum default of 0 is never set implicitly by an initializer.
    /// </summary>
    public required DlpUserType UserType { get; init; }

    /// <summary>
    /// A guest known only by its anonymous id and name; it has no login or e-mail.
    /// </summary>
    public static DlpUser CreateAnonymous(string anonymousId, string anonymousName) => new()
    {
        UserId = anonymousId,
        Login = null,
        Email = null,
        Name = anonymousName,
        UserType = DlpUserType.Anonymous
    };
}

/// <summary>
/// Values start at 1; 0 is not a named member.
/// </summary>
public enum DlpUserType
{
    TalkUser = 1,
    Anonymous = 2,
}
