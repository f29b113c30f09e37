using TelnoVik.LIT.KELite.Core.Tool;

namespace TelnoVik.LIT.ReportsSender.Fonts
{
    /// <summary>The fonts the program draws with that are its own.</summary>
    public static class ReportsSenderFontsAccessor
    {
        /// <summary>
        /// The font of the icons of <see cref="KonturIconicSymbols"/>, a resource of this assembly or a file beside it
        /// (KonturIconic.ttf); without it the glyphs are drawn in the sans-serif font.
        /// </summary>
        public static readonly FontAccessor KonturIconicFontAccessor = new FontAccessor(typeof(ReportsSenderFontsAccessor).Assembly, "KonturIconic.ttf");
    }
}
