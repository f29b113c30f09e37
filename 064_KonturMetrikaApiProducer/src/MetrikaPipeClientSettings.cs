/*
 * Optional low-level API client options and an enablement check; Build treats a null check as
 * always enabled.
 */
using System;
using Kontur.Metrika.Api.Producer.ApiClient;

namespace Kontur.Metrika.Api.Producer
{
    public class MetrikaPipeClientSettings
    {
        public EventsPipeApiClientSettings LowLevelClientSettings { get; set; }
        
        public Func<bool> IsEnabled { get; set; }
    }
}
