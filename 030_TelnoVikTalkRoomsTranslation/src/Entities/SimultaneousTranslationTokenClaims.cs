/*
 * Claim sets for simultaneous translation tokens: a participant-scoped capability with an optional
 * user key, anonymous id and email, and a plain token with required email.
 */
namespace TelnoVik.Talk.Rooms.Translation.Entities
{
    public record SimultaneousTranslationCapabilityClaims(
        string RoomName,
        string ParticipantId,
        string LanguageFrom,
        string LanguageTo,
        string? UserKey = null,
        string? AnonymousId = null,
        string? Email = null
    );

    public record SimultaneousTranslationTokenClaims(string RoomName, string LanguageFrom, string LanguageTo, string Email);
}
