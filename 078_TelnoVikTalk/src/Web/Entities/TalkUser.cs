namespace TelnoVik.Talk.Web.Entities;

/// <summary>
/// A Talk user as the Talk API and the telephony registration service return it (FindUser answers).
/// </summary>
public class TalkUser
{
    public string? Key { get; set; }
}
