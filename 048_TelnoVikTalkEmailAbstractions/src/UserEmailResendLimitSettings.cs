/*
 * Resend limit: interval for the limiter and keys counted against it.
 */
using System;

namespace TelnoVik.Talk.Email.Abstractions
{
    public record UserEmailResendLimitSettings(TimeSpan Interval, params string[] Keys);
}
