/*
 * Maps each calendar integration settings type to the fixed string used as its MongoDB
 * discriminator, so class maps take their type names from one table.
 */
using System;
using System.Collections.Generic;

using TelnoVik.Talk.Platform.UserDomains.Configuration.Calendar;
using TelnoVik.Talk.Platform.UserDomains.Domain;

namespace TelnoVik.Talk.Platform.UserDomains.Configuration;

internal class CalendarIntegrationResolver
{
    private static readonly Dictionary<Type, string> Map = new Dictionary<Type, string>
        {
            {typeof(ExternalCalendarIntegrationSettings), "external_integration_settings"},
            {typeof(TalkCalendarIntegrationSettings), "talk_integration_settings"},
            {typeof(EwsCalendarIntegrationSettings), "ews_integration_settings"},
            {typeof(CalDavIntegrationSettings), "calDAV_integration_settings"}
        };

    public static string ResolveTypeName<T>()
    {
        // Throws KeyNotFoundException for any T not listed in Map. Changing a string here changes
        // the discriminator that later writes use.
        return Map[typeof(T)];
    }
}
