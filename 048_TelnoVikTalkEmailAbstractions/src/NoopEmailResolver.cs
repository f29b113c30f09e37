/*
 * Hands out a new do-nothing sender on every Resolve call.
 */
namespace TelnoVik.Talk.Email.Abstractions
{
    public class NoopEmailResolver : IEmailSenderResolver
    {
        public IEmailSender Resolve()
        {
            return new NoopEmailSender();
        }
    }
}
