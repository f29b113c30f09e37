/*
 * Reads the flowing "userCallContextData" property and returns its first semicolon-separated
 * segment, or an empty string when the property is absent.
 */
using Vostok.Context;

namespace TelnoVik.Billy.Core.UI.ApiClientFoundation
{
    internal class CallContextUserInfoProvider : IUserInfoProvider
    {
        public string? Get()
        {
            var userCallContextData = FlowingContext.Properties.Get<string>("userCallContextData");
            var candidates          = userCallContextData?.Split(";") ?? new[] { string.Empty };
            return candidates[0];
        }
    }
}
