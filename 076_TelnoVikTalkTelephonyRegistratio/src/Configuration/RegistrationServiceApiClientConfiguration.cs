/*
 * Holds the base URL and optional timeout used to build each client.
 */
using System;

namespace TelnoVik.Talk.Telephony.RegistrationService.Api.Configuration;

public class RegistrationServiceApiClientConfiguration
{
    public Uri Url { get; set; }
    public TimeSpan? Timeout { get; set; }
}
