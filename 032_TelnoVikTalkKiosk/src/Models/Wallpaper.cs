/*
 * Reduced wallpaper view. From keeps only the Key and Path of a KioskWallpaper.
 */
namespace TelnoVik.Talk.Kiosk.Models;

public record Wallpaper(string Key, string Path)
{
    public static Wallpaper From(KioskWallpaper wallpaper)
        => new(wallpaper.Key, wallpaper.Path);
}
