/*
 * Wraps an array of Screensaver items in a single result record.
 */
namespace TelnoVik.Talk.Kiosk.Models.Screensaver;

public record ScreensaverInfo(Screensaver[] Items);
