/*
 * Contract for issuing and checking translation tokens for a room, language pair and email, and
 * for issuing capabilities and exposing the public key.
 */
using System.Diagnostics.CodeAnalysis;

using TelnoVik.Talk.Rooms.Translation.Entities;

namespace TelnoVik.Talk.Rooms.Translation.Services;

public interface ISimultaneousTranslationTokenService
{
    string GenerateToken(string roomName,
                         string languageFrom,
                         string languageTo,
                         string email);

    /// <summary>
    /// When this returns true, claims is non-null; on false it may be null.
    /// </summary>
    bool TryValidateToken(string token, [MaybeNullWhen(false)] out SimultaneousTranslationTokenClaims claims);

    string GenerateCapability(SimultaneousTranslationCapabilityClaims claims);

    /// <summary>
    /// The key is returned as a string in SubjectPublicKeyInfo form.
    /// </summary>
    string GetPublicKeySpki();
}
