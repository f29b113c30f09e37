// TelnoVik.LIT.KELite.Core.Tool: the program's pictures in the sizes its windows use, read from the icons kept as resources
// of an assembly or drawn from a glyph of an icon font. A picture the assembly does not hold is a blank placeholder.
using System;
using System.Collections.Concurrent;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Text;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;

namespace TelnoVik.LIT.KELite.Core.Tool
{
    public interface IImageAccessor
    {
        /// <summary>16 x 16.</summary>
        Image Small { get; }
        /// <summary>24 x 24.</summary>
        Image Middle { get; }
        /// <summary>48 x 48.</summary>
        Image ExtraLarge { get; }
        /// <summary>128 x 128.</summary>
        Image Huge { get; }
        /// <summary>The picture as a window icon.</summary>
        Icon Icon { get; }
    }

    /// <summary>A font kept as a resource of an assembly (or a file beside it); the sans-serif font when there is neither.</summary>
    public class FontAccessor
    {
        private readonly Lazy<FontFamily> fontFamily;
        private readonly PrivateFontCollection fonts = new PrivateFontCollection();

        public FontAccessor(Assembly assembly, string fontFileName)
        {
            if (assembly == null) throw new ArgumentNullException(nameof(assembly));
            if (fontFileName == null) throw new ArgumentNullException(nameof(fontFileName));
            fontFamily = new Lazy<FontFamily>(() => Load(assembly, fontFileName));
        }

        public FontFamily FontFamily => fontFamily.Value;

        private FontFamily Load(Assembly assembly, string fontFileName)
        {
            var bytes = ImageAccessorFactory.ReadResource(assembly, fontFileName);
            var beside = Path.Combine(Path.GetDirectoryName(assembly.Location) ?? ".", fontFileName);
            if (bytes == null && File.Exists(beside))
                bytes = File.ReadAllBytes(beside);
            if (bytes == null)
                return FontFamily.GenericSansSerif;
            var memory = Marshal.AllocCoTaskMem(bytes.Length);
            Marshal.Copy(bytes, 0, memory, bytes.Length);
            fonts.AddMemoryFont(memory, bytes.Length);
            return fonts.Families.FirstOrDefault() ?? FontFamily.GenericSansSerif;
        }
    }

    public static class ImageAccessorFactory
    {
        private static readonly ConcurrentDictionary<string, IImageAccessor> cache = new ConcurrentDictionary<string, IImageAccessor>();

        /// <summary>
        /// The icon "section/name.ico" kept under the "icons" folder of the type's assembly (found by the resource name's
        /// ending, so the folder the type is in does not matter).
        /// </summary>
        public static IImageAccessor Get(Type anchor, string imageName)
        {
            if (anchor == null) throw new ArgumentNullException(nameof(anchor));
            if (imageName == null) throw new ArgumentNullException(nameof(imageName));
            return cache.GetOrAdd(anchor.Assembly.FullName + "|" + imageName, _ =>
                {
                    var bytes = ReadResource(anchor.Assembly, imageName);
                    return new ImageAccessor(size => bytes == null ? Blank(size) : FromIcon(bytes, size));
                });
        }

        /// <summary>The glyph of the font, in the colour, centred in each size.</summary>
        public static IImageAccessor Get(FontAccessor font, string glyph, Color color)
        {
            if (font == null) throw new ArgumentNullException(nameof(font));
            if (glyph == null) throw new ArgumentNullException(nameof(glyph));
            return new ImageAccessor(size => FromGlyph(font.FontFamily, glyph, color, size));
        }

        internal static byte[] ReadResource(Assembly assembly, string fileName)
        {
            var suffix = "." + fileName.Replace('/', '.').Replace('\\', '.');
            var name = assembly.GetManifestResourceNames().FirstOrDefault(n => n.EndsWith(suffix, StringComparison.OrdinalIgnoreCase));
            if (name == null) return null;
            using (var stream = assembly.GetManifestResourceStream(name))
            using (var memory = new MemoryStream())
            {
                stream.CopyTo(memory);
                return memory.ToArray();
            }
        }

        private static Bitmap FromIcon(byte[] bytes, int size)
        {
            using (var stream = new MemoryStream(bytes))
            using (var icon = new Icon(stream, size, size))
            using (var bitmap = icon.ToBitmap())
                return new Bitmap(bitmap, size, size);
        }

        private static Bitmap FromGlyph(FontFamily family, string glyph, Color color, int size)
        {
            var bitmap = new Bitmap(size, size);
            using (var graphics = Graphics.FromImage(bitmap))
            using (var font = new Font(family, size * 0.75f, FontStyle.Regular, GraphicsUnit.Pixel))
            using (var brush = new SolidBrush(color))
            using (var format = new StringFormat {Alignment = StringAlignment.Center, LineAlignment = StringAlignment.Center})
            {
                graphics.SmoothingMode = SmoothingMode.AntiAlias;
                graphics.TextRenderingHint = TextRenderingHint.AntiAliasGridFit;
                graphics.DrawString(glyph, font, brush, new RectangleF(0, 0, size, size), format);
            }
            return bitmap;
        }

        private static Bitmap Blank(int size) => new Bitmap(size, size);

        private sealed class ImageAccessor : IImageAccessor
        {
            private readonly Func<int, Bitmap> draw;
            private readonly ConcurrentDictionary<int, Bitmap> sizes = new ConcurrentDictionary<int, Bitmap>();
            private readonly Lazy<Icon> icon;

            public ImageAccessor(Func<int, Bitmap> draw)
            {
                this.draw = draw;
                icon = new Lazy<Icon>(() => Icon.FromHandle(Of(32).GetHicon()));
            }

            public Image Small => Of(16);
            public Image Middle => Of(24);
            public Image ExtraLarge => Of(48);
            public Image Huge => Of(128);
            public Icon Icon => icon.Value;

            private Bitmap Of(int size) => sizes.GetOrAdd(size, draw);
        }
    }
}
