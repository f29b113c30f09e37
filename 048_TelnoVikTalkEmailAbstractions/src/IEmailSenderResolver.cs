/*
 * Supplies an email sender; Resolve is annotated as never returning null.
 */
using JetBrains.Annotations;

namespace TelnoVik.Talk.Email.Abstractions
{
    public interface IEmailSenderResolver
    {
        [NotNull]
        IEmailSender Resolve();
    }
}
