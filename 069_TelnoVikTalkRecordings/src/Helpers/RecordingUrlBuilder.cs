/*
 * Builds an absolute recording URL by resolving recordings/{key} against the domain's public
 * address.
 */
using System;
using System.IO;
using TelnoVik.Talk.Platform.UserDomains.Domain;

namespace TelnoVik.Talk.Recordings.Helpers;

public static class RecordingUrlBuilder
{
    public static string Build(UserDomainAddress domainAddress, string recordingKey)
    {
        var uri = new Uri(domainAddress.GetPublicAddress());
        var relativeUrl = Path.Combine("recordings", recordingKey);
        var recordingUri = new Uri(uri, relativeUrl);

        return recordingUri.AbsoluteUri;
    }
}
