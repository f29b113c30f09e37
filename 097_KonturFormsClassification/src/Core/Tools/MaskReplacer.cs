/*
 * Substitutes {gfv} and {gf} placeholders in a string; gf is the gfv divided by 100.
 */
namespace Kontur.FormsClassification.Core.Tools
{
    public static class MaskReplacer
    {
        private static string ReplaceMask(string input, string mask, string value)
        {
            // Null input stays null, and an empty mask leaves the input unchanged.
            if (!string.IsNullOrEmpty(mask))
			    return input?.Replace($"{{{mask}}}", value);
            return input;
        }

        public static string ReplaceGfv(string input, int gfv)
        {
            return ReplaceMask(input, "gfv", gfv.ToString());
        }

        public static string ReplaceGf(string input, int gfv)
        {
            // This is integer division, so gfv 12345 gives 123.
            return ReplaceMask(input, "gf", (gfv / 100).ToString());
        }
    }
}
