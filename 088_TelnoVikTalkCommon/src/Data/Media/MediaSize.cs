namespace TelnoVik.Talk.Common.Data.Media;

/// <summary>
/// Pixel width and height of an image or video frame; two sizes are equal when both sides match.
/// </summary>
public class MediaSize
{
    public MediaSize()
    {
    }

    private MediaSize(int width, int height)
    {
        Width = width;
        Height = height;
    }

    public int Width { get; set; }
    public int Height { get; set; }

    public static MediaSize Create(int width, int height) => new(width, height);

    public override bool Equals(object? obj) => obj is MediaSize other && other.Width == Width && other.Height == Height;

    public override int GetHashCode() => HashCode.Combine(Width, Height);

    public override string ToString() => $"{Width}x{Height}";
}
