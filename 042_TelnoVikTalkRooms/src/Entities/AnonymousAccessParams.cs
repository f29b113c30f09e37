/*
 * Carries an optional anonymous access expiration time as an immutable value.
 */
namespace TelnoVik.Talk.Rooms.Entities;

public record AnonymousAccessParams(DateTime? AnonymousAccessExpirationDate);
