/*
 * Holds a container's screen size as a width and height pair, writes it as "WIDTHxHEIGHT" and
 * parses the same form back. DisplayResolutions names four fixed sizes.
 */
namespace TelnoVik.Talk.Broadcasting.Domain;

/// <summary>
/// Screen size of a broadcasting container; written as "WIDTHxHEIGHT" (the form SCREEN_SIZE takes).
/// </summary>
public readonly record struct DisplayResolution(int Width, int Height)
{
    public override string ToString() => $"{Width}x{Height}";

    /// <summary>
    /// Splits on 'x' or 'X' and needs exactly two positive integers. "1920x1080" parses; "1920x",
    /// "0x720", "1x2x3" and null return false with resolution left null. int.TryParse also accepts
    /// surrounding spaces.
    /// </summary>
    public static bool TryParse(string? value, out DisplayResolution? resolution)
    {
        resolution = null;
        var parts = value?.Split('x', 'X');
        if (parts is not { Length: 2 } || !int.TryParse(parts[0], out var width) || !int.TryParse(parts[1], out var height)
            || width <= 0 || height <= 0)
            return false;
        resolution = new DisplayResolution(width, height);
        return true;
    }
}

public static class DisplayResolutions
{
    public static readonly DisplayResolution Qvga = new(320, 240);
    public static readonly DisplayResolution Hd = new(1280, 720);
    public static readonly DisplayResolution WxgaPlusPlus = new(1600, 900);
    public static readonly DisplayResolution FullHd = new(1920, 1080);
}
