using Kontur.FormsClassification.Tools;

namespace Forms.Core.Utilities.Extensions
{
    /// <summary>
    /// Parts of a form version id (gfv) as extension methods.
    /// </summary>
    public static class GfvExtensions
    {
        /// <summary>The format (GF) of a form version: the id without its variant digits.</summary>
        public static int GetGF(this int gfv) => IdHelperCore.GetGF(gfv);
    }
}
