/*
 * Reports a missing wallpaper as a NotFoundException and keeps its key as a property.
 */
using Microsoft.Extensions.Logging;
using TelnoVik.Talk.Common.ErrorCodes;
using TelnoVik.Talk.Common.Exceptions;

namespace TelnoVik.Talk.Kiosk.Exceptions.Wallpapers;

public class KioskWallpaperNotFoundException : NotFoundException
{
    /// <summary>
    /// The details key is wallpaperKey while the log placeholder is kioskWallpaperKey; one value
    /// fills both.
    /// </summary>
    public KioskWallpaperNotFoundException(string wallpaperKey)
        : base(ErrorCodes.Kiosks.WallpaperNotFound, new Dictionary<string, object?> {{"wallpaperKey", wallpaperKey}}, $"Обои {wallpaperKey} не найдены ", LogLevel.Warning, "Обои {kioskWallpaperKey} не найдены", wallpaperKey)
    {
        WallpaperKey = wallpaperKey;
    }

    public string WallpaperKey { get; }
}
