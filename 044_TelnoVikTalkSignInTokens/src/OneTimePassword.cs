/*
 * Holds a generated password with a used flag and an expiry fixed 60 seconds after the object is
 * built. SignInToken attaches one in CreateForUserWithOtp, and GetTokenByOtp skips expired or used
 * ones.
 */
namespace TelnoVik.Talk.SignInTokens
{
    public class OneTimePassword
    {
        private static readonly TimeSpan Ttl = TimeSpan.FromSeconds(60); // валидны 1 минуту
        private const int PasswordLength = 20;   // длина одноразового пароля

        public string Password { get; private set; } = Backyard.Data.IdGenerator.Generate(PasswordLength);

        public bool IsUsed { get; private set; }

        public DateTime ExpiredAt { get; private set; } = DateTime.UtcNow.Add(Ttl);

        public bool IsExpired => ExpiredAt <= DateTime.UtcNow;

        public void SetAsUsed()
        {
            IsUsed = true;
        }
    }
}
