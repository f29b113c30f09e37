namespace TelnoVik.Talk.Kiosk.Models.Screensaver;

/// <summary>
/// Minimal screensaver view carrying only key and path, like Wallpaper.
/// </summary>
public record Screensaver(string Key, string Path)
{
    public static Screensaver From(KioskScreensaver screensaver)
        => new(screensaver.Key, screensaver.Path);
}
