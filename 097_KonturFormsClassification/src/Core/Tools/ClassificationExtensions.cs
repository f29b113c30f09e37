/*
 * Gives short forms that look a form up by gfv and then call the form's own extension for candy
 * themes, regions or version. GetFormRegions also passes the classification back in.
 */
using Kontur.FormsClassification.Tools;

namespace Kontur.FormsClassification.Core.Tools;

public static class ClassificationExtensions
{
	public static string[] GetCandyFormThemes(this IClassification classification, int gfv)
	{
		return classification.GetForm(gfv).GetCandyFormThemes();
	}

	public static int[] GetFormRegions(this IClassification classification, int gfv)
	{
		return classification.GetForm(gfv).GetFormRegions(classification);
	}

	public static string GetFormVersion(this IClassification classification, int gfv)
	{
		return classification.GetForm(gfv).GetFormVersion();
	}
}
