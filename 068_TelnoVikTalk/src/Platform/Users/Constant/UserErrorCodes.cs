/*
 * Holds two error code strings whose values equal their field names.
 */
namespace TelnoVik.Talk.Platform.Users.Constant;

public class UserErrorCodes
{
    public static readonly string DomainMustHaveAdmin = "DomainMustHaveAdmin";
    public static readonly string DomainMustHaveAdmin_SingleUser = "DomainMustHaveAdmin_SingleUser";
}
