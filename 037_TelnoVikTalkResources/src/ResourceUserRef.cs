/*
 * Immutable record holding a user's id, names, email and disabled/removed flags.
 */
namespace TelnoVik.Talk.Resources;

public record ResourceUserRef(string Id, string Surname, string Firstname, string Email, bool Disabled, bool Removed);
