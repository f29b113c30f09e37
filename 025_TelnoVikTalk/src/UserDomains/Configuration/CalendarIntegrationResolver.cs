/*
 * Maps each calendar integration settings type to the fixed discriminator string that the per-type
 * Mongo class maps write into stored documents. ResolveTypeName<T> looks up typeof(T) in a static
 * dictionary, and the dictionary indexer throws KeyNotFoundException for any type not listed.
 */
using System;
using System.Collections.Generic;
using TelnoVik.Talk.UserDomains.Configuration.Calendar;
using TelnoVik.Talk.UserDomains.Domain;

namespace TelnoVik.Talk.UserDomains.Configuration;

internal class CalendarIntegrationResolver
{
    public static string ResolveTypeName<T>()
    {
        return Map[typeof(T)];
    }

    /// <summary>
    /// Stored documents carry these exact strings, so editing one changes the discriminator that is
    /// written and matched for that type.
    /// </summary>
    private static readonly Dictionary<Type, string> Map =
        new Dictionary<Type, string>
            {
                {typeof(StaffCalendarIntegrationSettings), "staff_integration_settings"},
                {typeof(ExternalCalendarIntegrationSettings), "external_integration_settings"},
                {typeof(TalkCalendarIntegrationSettings), "talk_integration_settings"},
                {typeof(EwsCalendarIntegrationSettings), "ews_integration_settings"},
                {typeof(CalDavIntegrationSettings), "calDAV_integration_settings"},
            };
}
