/*
 * Password strength given as a PasswordStrengthLevel and as a numeric int.
 */
namespace Portal.Auth
{
    public class GetPassStrengthResponse
    {
        public PasswordStrengthLevel PasswordStrengthLevel { get; set; }
        public int PasswordStrength { get; set; }
    }
}
