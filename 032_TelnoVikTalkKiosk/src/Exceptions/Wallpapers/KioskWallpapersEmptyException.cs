/*
 * Rejects a wallpaper upload with no files under the expected form key, as a BadRequestException.
 */
using Microsoft.Extensions.Logging;
using TelnoVik.Talk.Common.ErrorCodes;
using TelnoVik.Talk.Common.Exceptions;

namespace TelnoVik.Talk.Kiosk.Exceptions.Wallpapers;

public class KioskWallpapersEmptyException : BadRequestException
{
    /// <summary>
    /// The text names the required form key and the request size limit in megabytes, so key "files"
    /// with limit 50 yields a message citing files and 50 MB.
    /// </summary>
    public KioskWallpapersEmptyException(string formName, int requestSizeLimitMb)
        : base(ErrorCodes.Kiosks.WallpapersEmpty,
               new Dictionary<string, object?>
               {
                   {"formName", formName},
                   {"requestSizeLimitMb", requestSizeLimitMb}
               },
               $"Загружаемые фоны должны иметь ключ {formName}. Максимальный размер запроса: {requestSizeLimitMb} МБ",
               LogLevel.Warning,
               "Загружаемые фоны должны иметь ключ {formName}. Максимальный размер запроса: {requestSizeLimitMb} МБ",
               formName, requestSizeLimitMb)
    {
    }
}
