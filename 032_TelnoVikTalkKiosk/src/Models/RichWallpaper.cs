/*
 * Extends Wallpaper with source, default flag and upload date. Key and Path go to the base record,
 * and From copies all five values from a stored KioskWallpaper.
 */
using System;

namespace TelnoVik.Talk.Kiosk.Models;

public record RichWallpaper(string Key, string Path, KioskWallpaperSource Source, bool IsEnabledByDefault, DateTime UploadDate) : Wallpaper(Key, Path)
{
    public static RichWallpaper From(KioskWallpaper wallpaper)
        => new(wallpaper.Key, wallpaper.Path, wallpaper.Source, wallpaper.IsEnabledByDefault, wallpaper.UploadDate);
}
