/*
 * Enumerates actor kinds with fixed integer values.
 */
namespace TelnoVik.Talk.Actors.Entities;

public enum ActorType
{
    /// <summary>
    /// Zero, so default values read as Unknown.
    /// </summary>
    Unknown = 0,
    Anonymous = 1,
    FullAnonymous = 2,
    Application = 3,
    Internal = 4,
    InternalClient = 5,
    User = 6,
}
