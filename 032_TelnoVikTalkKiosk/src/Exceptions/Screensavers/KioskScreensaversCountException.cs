/*
 * Refuses a screensaver upload over the per-domain limit as a ForbiddenAccessException, reporting
 * the limit, the count already uploaded and the count being added.
 */
using Microsoft.Extensions.Logging;
using TelnoVik.Talk.Common.ErrorCodes;
using TelnoVik.Talk.Common.Exceptions;

namespace TelnoVik.Talk.Kiosk.Exceptions.Screensavers;

public class KioskScreensaversCountException : ForbiddenAccessException
{
    /// <summary>
    /// The limit 1000 appears in the details, the message and the log arguments, and all three must
    /// change together. With 998 uploaded and 5 files, the message reports 1000, 998 and 5. No
    /// check happens here; the caller decides when to throw.
    /// </summary>
    public KioskScreensaversCountException(int availableScreensaverCount, int filesCount)
        : base(ErrorCodes.Kiosks.ScreensaversCount,
               new Dictionary<string, object?>
               {
                   {"maxScreensaverCountInDomain", 1000},
                   {"availableScreensaverCount", availableScreensaverCount},
                   {"filesCount", filesCount}
               },
               $"Максимальное количество заставок: {1000}, " +
               $"уже загружено: {availableScreensaverCount}, " +
               $"попытались загрузить дополнительные: {filesCount}",
               LogLevel.Warning,
               "Максимальное количество заставок: {maxScreensaverCountInDomain}, уже загружено: {availableScreensaverCount}, попытались загрузить дополнительные: {filesCount}",
               1000, availableScreensaverCount, filesCount)
    {
    }
}
