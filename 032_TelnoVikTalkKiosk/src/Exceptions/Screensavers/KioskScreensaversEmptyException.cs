/*
 * Rejects a screensaver upload with no files under the expected form key, as a
 * BadRequestException.
 */
using Microsoft.Extensions.Logging;
using TelnoVik.Talk.Common.ErrorCodes;
using TelnoVik.Talk.Common.Exceptions;

namespace TelnoVik.Talk.Kiosk.Exceptions.Screensavers;

public class KioskScreensaversEmptyException : BadRequestException
{
    /// <summary>
    /// The text names the required form key and the request size limit in megabytes, so key "files"
    /// with limit 50 gives a message asking for the key files and citing 50 MB.
    /// </summary>
    public KioskScreensaversEmptyException(string formName, int requestSizeLimitMb)
        : base(ErrorCodes.Kiosks.ScreensaversEmpty,
               new Dictionary<string, object?>
               {
                   {"formName", formName},
                   {"requestSizeLimitMb", requestSizeLimitMb}
               },
               $"Загружаемые заставки должны иметь ключ {formName}. Максимальный размер запроса: {requestSizeLimitMb} МБ",
               LogLevel.Warning,
               "Загружаемые заставки должны иметь ключ {formName}. Максимальный размер запроса: {requestSizeLimitMb} МБ",
               formName, requestSizeLimitMb)
    {
    }
}
