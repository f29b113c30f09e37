/*
 * Checks that DataAnnotations validation of a broadcasting host update with MaxCpuToUse set to 101
 * fails with exactly one error, carrying the asserted message.
 */
using System.ComponentModel.DataAnnotations;
using TelnoVik.Talk.Api.Entities.Broadcasting;
using Xunit;

namespace Tests.TelnoVikTalk078;

public class TalkBroadcastingHostUpdateParamsTests
{
    [Fact]
    public void Host_update_above_100_percent_cpu_is_rejected()
    {
        var update = new TalkBroadcastingHostUpdateParams { HostAddress = "127.0.0.1", HostName = "host-1", Tags = ["push"], MaxCpuToUse = 101 };
        var errors = new List<ValidationResult>();

        // With validateAllProperties true, the validator checks every property attribute, not only
        // Required ones.
        Assert.False(Validator.TryValidateObject(update, new ValidationContext(update), errors, validateAllProperties: true));
        Assert.Equal("MaxCpuToUse must be less than 100", Assert.Single(errors).ErrorMessage);
    }
}
