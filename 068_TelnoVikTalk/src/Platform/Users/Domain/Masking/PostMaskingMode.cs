/*
 * Starts at 1 like NameMaskingMode, so zero names no mode.
 */
namespace TelnoVik.Talk.Platform.Users.Domain.Masking;

public enum PostMaskingMode
{
    None = 1,
    Employee
}
