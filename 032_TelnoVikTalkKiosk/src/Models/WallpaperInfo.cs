/*
 * Wraps an array of Wallpaper items, which may also hold RichWallpaper instances.
 */
namespace TelnoVik.Talk.Kiosk.Models;

public record WallpaperInfo(Wallpaper[] Items);
