// Stand-in for Backyard.Files.Barrel's image resolution of a stored file (Barrel file service client, not served
// by any registry): the stand-in reads width and height from the header of the stored file (PNG, GIF, JPEG, TIFF).
// A file that is none of these, or no longer stored, gives 0 x 0.
namespace Backyard.Files.Barrel;

public record ImageResolution(int Width, int Height);

public static class FileInfoImageExtensions
{
    public static ImageResolution GetImageResolution(this FileInfo file)
    {
        if (file?.ContentPath == null || !File.Exists(file.ContentPath))
            return new ImageResolution(0, 0);
        using var stream = new FileStream(file.ContentPath, FileMode.Open, FileAccess.Read, FileShare.Read | FileShare.Delete);
        try
        {
            return Read(stream) ?? new ImageResolution(0, 0);
        }
        catch (EndOfStreamException)
        {
            return new ImageResolution(0, 0);
        }
    }

    private static ImageResolution Read(Stream s)
    {
        var head = Bytes(s, 8);
        if (head[0] == 0x89 && head[1] == 'P' && head[2] == 'N' && head[3] == 'G')
        {
            var ihdr = Bytes(s, 16); // length, "IHDR", width, height (big-endian)
            return new ImageResolution(BigEndian(ihdr, 8, 4), BigEndian(ihdr, 12, 4));
        }
        if (head[0] == 'G' && head[1] == 'I' && head[2] == 'F')
        {
            var size = Bytes(s, 2);
            return new ImageResolution(head[6] | (head[7] << 8), size[0] | (size[1] << 8));
        }
        if (head[0] == 0xFF && head[1] == 0xD8)
            return ReadJpeg(s);
        if ((head[0] == 'I' && head[1] == 'I') || (head[0] == 'M' && head[1] == 'M'))
            return ReadTiff(s, head, head[0] == 'I');
        return null;
    }

    private static ImageResolution ReadJpeg(Stream s)
    {
        s.Position = 2;
        while (true)
        {
            var marker = Bytes(s, 4);
            if (marker[0] != 0xFF)
                return null;
            var type = marker[1];
            var length = BigEndian(marker, 2, 2);
            // SOF0..SOF15 carry the frame size; C4 (DHT), C8 (JPG) and CC (DAC) are not frames.
            if (type >= 0xC0 && type <= 0xCF && type != 0xC4 && type != 0xC8 && type != 0xCC)
            {
                var frame = Bytes(s, 5); // precision, height, width
                return new ImageResolution(BigEndian(frame, 3, 2), BigEndian(frame, 1, 2));
            }
            s.Position += length - 2;
        }
    }

    private static ImageResolution ReadTiff(Stream s, byte[] head, bool little)
    {
        s.Position = Number(head, 4, 4, little);
        var count = Number(Bytes(s, 2), 0, 2, little);
        int width = 0, height = 0;
        for (var i = 0; i < count; i++)
        {
            var entry = Bytes(s, 12); // tag, type, count, value
            var tag = Number(entry, 0, 2, little);
            var value = Number(entry, 8, Number(entry, 2, 2, little) == 3 ? 2 : 4, little);
            if (tag == 256)
                width = value;
            else if (tag == 257)
                height = value;
        }
        return new ImageResolution(width, height);
    }

    private static byte[] Bytes(Stream s, int count)
    {
        var bytes = new byte[count];
        s.ReadExactly(bytes);
        return bytes;
    }

    private static int BigEndian(byte[] b, int offset, int length) => Number(b, offset, length, false);

    private static int Number(byte[] b, int offset, int length, bool little)
    {
        var value = 0;
        for (var i = 0; i < length; i++)
            value = (value << 8) | b[little ? offset + length - 1 - i : offset + i];
        return value;
    }
}
