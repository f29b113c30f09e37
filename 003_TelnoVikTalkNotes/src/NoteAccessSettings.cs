/*
 * Settings object with one boolean flag, ParticipantsAccessEnabled, defaulting to false.
 */
namespace TelnoVik.Talk.Notes;

public class NoteAccessSettings
{
    public bool ParticipantsAccessEnabled { get; set; }
}
