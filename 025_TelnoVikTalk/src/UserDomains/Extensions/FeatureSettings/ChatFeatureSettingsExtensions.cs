/*
 * Blocks chat archive access with a forbidden-access error and the archive-disabled code when chat
 * settings turn the archive off.
 */
using Microsoft.Extensions.Logging;

using TelnoVik.Talk.Common.ErrorCodes;
using TelnoVik.Talk.Common.Exceptions;

namespace TelnoVik.Talk.UserDomains.Extensions.FeatureSettings
{
    public static class ChatFeatureSettingsExtensions
    {
        public static void ThrowIfArchiveDisabled(this Domain.ChatFeatureSettings feature)
        {
            // Null settings pass the check, because null?.DisableArchive is not true.
            if (feature?.DisableArchive == true)
                throw new ForbiddenAccessException(ErrorCode.Chat.ArchiveDisabled, "Архив отключен", LogLevel.Warning);
        }
    }
}
