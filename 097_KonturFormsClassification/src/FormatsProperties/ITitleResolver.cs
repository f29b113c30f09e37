/*
 * Declares title instance resolution: title descriptions by gf or gfv, matching variants,
 * normalizing and denormalizing for a gfv, reading an instance from a stream or XmlDocument,
 * client default values, and stepping back to the previous period.
 */
using System.Collections.Generic;
using System.IO;
using System.Xml;

namespace Kontur.FormsClassification.FormatsProperties
{
    public interface ITitleResolver
    {
        TitleDescription GetFormatTitleDescription(int gf);
        TitleDescription GetFormTitleDescription(int gfv);
        List<int> GetVariants(int gf, TitleInstance titleInstance);
        List<int> GetVariants(List<int> gfvs, TitleInstance titleInstance);
        List<int> GetVariants(int gf, int year, int periodValue);
        TitleInstance NormalizeTitleInstance(int gfv, TitleInstance titleInstance);
        /// <summary>
        /// Only this overload and Parse declare nullable returns, so callers must handle null from
        /// these two.
        /// </summary>
        Dictionary<string, string>? GetClientDefaultValues(int gfv, string serializedPeriodInstane);
        TitleInstance? Parse(string serializedPeriod);
        Dictionary<string, string> GetClientDefaultValues(int gfv, TitleInstance titleInstance);
        TitleInstance ResolveTitleInstance(Stream stream);
        TitleInstance ResolveTitleInstance(int gfv, Stream stream);
        TitleInstance ResolveTitleInstance(int gfv, XmlDocument document);
        /// <summary>
        /// The same step in two forms, one on TitleInstance objects and one on year and period code
        /// strings; each reports success by its bool and fills the out values.
        /// </summary>
        bool TryGetForPreviousPeriod(int gfv, TitleInstance currentTitleInstance, out TitleInstance previousTitleInstance);
        bool TryGetForPreviousPeriod(int gfv, string currentYearStr, string currentPeriodCode, out string previousYearStr, out string previousPeriodCode);
        TitleInstance Denormalize(int gfv, TitleInstance titleInstance);
    }
}
