/*
 * Pairs a property type with an untyped new value for a user change.
 */
using TelnoVik.Talk.Platform.UserDomains.Domain;

namespace TelnoVik.Talk.Platform.Users.Domain;

public record UserModifyParams(UserPropertyType PropertyType, object Value);
