namespace TelnoVik.Talk.Api.Entities;

/// <summary>
/// Reference to the user who wrote a chat message or reaction. No caller reads its fields yet.
/// </summary>
public class TalkUserRef
{
}
