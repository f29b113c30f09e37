/*
 * Reads the "userCallContextData" flowing-context property and returns the text before its first
 * ";", so "a;b" gives "a". A missing property gives an empty string.
 */
using Vostok.Context;
using TelnoVik.Billy.Core.UI.ApiClientFoundation.Networking;

namespace TelnoVik.Billy.Core.UI.ApiClientFoundation;

internal class DefaultUserInfoProvider : IUserInfoProvider
{
    public string Get() => (FlowingContext.Properties.Get<string>("userCallContextData")
                                ?.Split(separator: ";", options: System.StringSplitOptions.None)
                            ?? new[] { string.Empty })[0];
}
