/*
 * Immutable record with three independent flags, one per name part.
 */
namespace TelnoVik.Talk.Platform.Users.Extensions;

public record NameFilterFields(
    bool Firstname,
    bool Surname,
    bool Patronymic
);
