/*
 * Refuses a wallpaper upload beyond the per-domain limit as a ForbiddenAccessException, reporting
 * the limit, the existing count and the count being added.
 */
using Microsoft.Extensions.Logging;
using TelnoVik.Talk.Common.ErrorCodes;
using TelnoVik.Talk.Common.Exceptions;

namespace TelnoVik.Talk.Kiosk.Exceptions.Wallpapers;

public class KioskWallpapersCountException : ForbiddenAccessException
{
    /// <summary>
    /// The literal 1000 sits in the details, the message and the log arguments, which must change
    /// together, and the details key availableWalpaperCount keeps that spelling. With 990 uploaded
    /// and 20 files, the message reports 1000, 990 and 20.
    /// </summary>
    public KioskWallpapersCountException(int availableWalpaperCount, int filesCount)
        : base(ErrorCodes.Kiosks.WallpapersCount,
               new Dictionary<string, object?>
               {
                   {"maxWallpaperCountInDomain", 1000},
                   {"availableWalpaperCount", availableWalpaperCount},
                   {"filesCount", filesCount}
               },
               $"Максимальное количество фонов: {1000}, " +
               $"уже загружено: {availableWalpaperCount}, " +
               $"попытались загрузить дополнительные: {filesCount}",
               LogLevel.Warning,
               "Максимальное количество фонов: {maxWallpaperCountInDomain}, уже загружено: {availableWalpaperCount}, попытались загрузить дополнительные: {filesCount}",
               1000, availableWalpaperCount, filesCount)
    {
    }
}
