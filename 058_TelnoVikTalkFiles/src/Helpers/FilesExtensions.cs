/*
 * Turns upload input into storage metadata: an "Owner" entry holding the user id, or null when no
 * user id was given.
 */
using System.Collections.Generic;

using TelnoVik.Talk.Files.Domain;

namespace TelnoVik.Talk.Files.Helpers
{
    internal static class FilesExtensions
    {
        internal static Dictionary<string, string> BuildMeta(this FileUploadParams uploadParams)
        {
            var meta = uploadParams.UserId == null ? null : new Dictionary<string, string> {{"Owner", uploadParams.UserId}};

            return meta;
        }
    }
}
