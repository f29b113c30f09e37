/*
 * Converts between title instances (year, period code, correction number) and the values stored in
 * a form's XML. It also filters a format's variants by period and steps back to the previous
 * period. Per-form period descriptions come from the shared TitleDescriptionContainer, which the
 * constructor initializes, and formatProperties supplies property paths and code-to-value
 * conversions. PeriodCodesHelper builds date periods and normalizes instances, while Sppfd decides
 * whether a date period is valid for a form. NormalizeTitleInstance and Denormalize move an
 * instance between the general period scheme and a form's own one, and GetClientDefaultValues and
 * TryGetForPreviousPeriod use them before touching property values.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml;

using Kontur.FormsClassification.Core;
using Kontur.FormsClassification.Core.Exceptions;
using Kontur.FormsClassification.Core.Periods;
using Kontur.FormsClassification.Resolver;
using Kontur.FormsClassification.Tools;
using Kontur.FormsClassification.Trash;

using Vostok.Logging.Abstractions;

namespace Kontur.FormsClassification.FormatsProperties;

public class TitleResolver : ITitleResolver
{
    private readonly IClassification classification;
    private readonly ClassificationTrash classificationTrash;
    private readonly IFormatProperties formatProperties;
    private readonly PeriodCodesHelper periodCodesHelper;
    private readonly Resolver.Resolver resolver;
    private readonly Sppfd sppfd;
    private readonly TitleDescriptionContainer titleDescriptionContainer;

    public TitleResolver(Classification classification, PeriodCodesHelper periodCodesHelper, Sppfd sppfd,
        IFormatProperties formatProperties, Resolver.Resolver resolver, ClassificationTrash classificationTrash,
        ILog log, TitleDescriptionContainer titleDescriptionContainer)
    {
        this.periodCodesHelper = periodCodesHelper;
        this.sppfd = sppfd;
        this.formatProperties = formatProperties;
        this.resolver = resolver;
        this.classificationTrash = classificationTrash;
        this.titleDescriptionContainer = titleDescriptionContainer;
        this.classification = classification;
        // The log is only passed on to the shared container, which is initialized here rather than
        // when it is built; this class does not keep the log.
        titleDescriptionContainer.Init(log);
    }

    public TitleDescription GetFormatTitleDescription(int gf)
    {
        return titleDescriptionContainer.GetFormatTitleDescription(gf);
    }

    public TitleDescription GetFormTitleDescription(int gfv)
    {
        return titleDescriptionContainer.GetFormTitleDescription(gfv);
    }

    public List<int> GetVariants(int gf, TitleInstance titleInstance)
    {
        var variants = classification.GetFormat(gf).Variants;
        return GetVariants(variants, titleInstance);
    }

    /// <summary>
    /// Keeps a gfv when its form has no period restriction or shares a period flag with the
    /// instance, and Sppfd also accepts the date period built from the instance. Input order is
    /// kept, and a repeated gfv that passes is added each time.
    /// </summary>
    public List<int> GetVariants(List<int> gfvs, TitleInstance titleInstance)
    {
        var result = new List<int>();
        foreach (var gfv in gfvs)
        {
            var titleDescription = GetFormTitleDescription(gfv);
            if (titleDescription.Period == PeriodsEnum.None || (titleDescription.Period & titleInstance.Period) != 0)
            {
                var datePeriod = periodCodesHelper.BuildDatePeriod(titleInstance);
                if (sppfd.IsValidPeriod(gfv, datePeriod))
                {
                    result.Add(gfv);
                }
            }
        }

        return result;
    }

    /// <summary>
    /// For each variant, every internal code mapped to the given period value is parsed and checked
    /// against the form's periods, while the date period is built from the year and the raw period
    /// value. The HashSet drops the repeats caused by several matching codes, and the result is
    /// sorted ascending.
    /// </summary>
    public List<int> GetVariants(int gf, int year, int periodValue)
    {
        var result = new HashSet<int>();
        var variants = classification.GetFormat(gf).Variants ?? throw new Exception("Invalid XML");
        foreach (var gfv in variants)
        {
            var values = formatProperties.GetCodesForPropertyValue(gfv, PropertyEnum.Period, periodValue.ToString());
            foreach (var s in values)
            {
                if (s == "0-0-0")
                {
                    continue;
                }

                PeriodsEnum p;
                PeriodModifiersEnum m;
                int number;

                PeriodParser.ParsePeriodsString(s, out p, out m, out number);
                if ((GetFormTitleDescription(gfv).Period & p) != 0)
                {
                    var datePeriod = periodCodesHelper.BuildDatePeriod(gfv, year, periodValue.ToString());
                    if (sppfd.IsValidPeriod(gfv, datePeriod))
                    {
                        result.Add(gfv);
                    }
                }
            }
        }

        return result.OrderBy(x => x).ToList();
    }

    /// <summary>
    /// Normalizes through PeriodCodesHelper using the form's description.
    /// BackNormalizeTitleInstance may then swap the period for the code that the form's conversion
    /// set maps back from the form's value.
    /// </summary>
    public TitleInstance NormalizeTitleInstance(int gfv, TitleInstance titleInstance)
    {
        var titleDescription = GetFormTitleDescription(gfv);
        var normalized = periodCodesHelper.NormalizeTitleInstance(titleInstance, titleDescription);
        return BackNormalizeTitleInstance(gfv, normalized);
    }

    public Dictionary<string, string>? GetClientDefaultValues(int gfv, string serializedPeriodInstane)
    {
        var titleInstance = Parse(serializedPeriodInstane);
        // An unparseable string yields null rather than an exception.
        if (!titleInstance.HasValue)
        {
            return null;
        }

        return GetClientDefaultValues(gfv, titleInstance.Value);
    }

    public TitleInstance? Parse(string serializedPeriod)
    {
        if (!periodCodesHelper.TryParseTitleInstance(serializedPeriod, out var titleInstance))
        {
            return null;
        }

        return titleInstance;
    }

    public Dictionary<string, string> GetClientDefaultValues(int gfv, TitleInstance titleInstance)
    {
        // Normalizing first makes the period code match the form before it is converted to the
        // form's value.
        titleInstance = NormalizeTitleInstance(gfv, titleInstance);
        var properties = new Dictionary<string, string>();

        var yearPath = formatProperties.GetPropertyInnerPath(gfv, PropertyEnum.Year);
        if (!string.IsNullOrEmpty(yearPath))
        {
            properties.Add(GetIndexedPath(yearPath), titleInstance.Year.ToString());
        }

        var periodPath = formatProperties.GetPropertyInnerPath(gfv, PropertyEnum.Period);
        if (!string.IsNullOrEmpty(periodPath))
        {
            var periodCode = titleInstance.ToPeriodString();
            var periodValue = formatProperties.GetValueForPropertyCode(gfv, PropertyEnum.Period, periodCode);
            // When the conversion returns the code unchanged, the form has no value for it, so the
            // period is left out of the defaults.
            if (periodValue != periodCode)
            {
                properties.Add(GetIndexedPath(periodPath), periodValue);
            }
        }

        var correctionPath = formatProperties.GetPropertyInnerPath(gfv, PropertyEnum.Correction);
        if (!string.IsNullOrEmpty(correctionPath) && titleInstance.FormModifiers.HasFlag(FormModifiersEnum.Corrections))
        {
            properties.Add(GetIndexedPath(correctionPath), titleInstance.CorrectionNumber.ToString());
        }

        return properties;
    }

    public TitleInstance ResolveTitleInstance(Stream stream)
    {
        var form = resolver.Resolve(stream);
        // The resolver has already read the stream, so it is rewound before the content is loaded
        // again; the stream must therefore be seekable.
        stream.Seek(0, SeekOrigin.Begin);
        return ResolveTitleInstance(form.Id, stream);
    }

    public TitleInstance ResolveTitleInstance(int gfv, Stream stream)
    {
        // Only forms that IsFSForm accepts and Is0409192 rejects can be resolved, and every other
        // gfv throws.
        if (!(classificationTrash.IsFSForm(gfv) && !classificationTrash.Is0409192(gfv)))
        {
            throw new TitleResolveException(string.Format("Not able to resolve title instance for a non-XML form format yet (gfv: {0}).", gfv), null);
        }

        var xmlDocument = new XmlDocument { XmlResolver = null };
        try
        {
            xmlDocument.Load(stream);
        }
        catch (Exception ex)
        {
            throw new TitleResolveException(
                string.Format("Failed to load form content as XmlDocument for title instance resolving (gfv: {0}).",
                    gfv), ex);
        }

        return ResolveTitleInstance(gfv, xmlDocument);
    }

    /// <summary>
    /// Reads every property of the form from the document and fills a default TitleInstance. The
    /// period is set only for group ids 1 and 2, the year only when present, and the correction
    /// only when the form supports corrections. Any failure, including a failed conversion or a bad
    /// number, is rethrown as TitleResolveException with the gfv in the message.
    /// </summary>
    public TitleInstance ResolveTitleInstance(int gfv, XmlDocument document)
    {
        Dictionary<string, string> properties;
        try
        {
            properties = formatProperties.ReadAllProperties(gfv, document);
        }
        catch (Exception ex)
        {
            throw new TitleResolveException(
                string.Format("Failed to read format properties from XmlDocument for title instance resolving (gfv: {0}).", gfv), ex);
        }
        var groupId = IdHelperCore.GetGroupId(gfv);

        try
        {
            var titleDescription = GetFormTitleDescription(gfv);
            var titleInstance = new TitleInstance();

            if (properties.ContainsKey("period") && !string.IsNullOrEmpty(properties["period"]) && (groupId == 1 || groupId == 2))
            {
                // The form's value is mapped back through the "fns-4-5-base" set. Getting the same
                // string back means no mapping exists, which is treated as an error.
                var convertedPeriod = formatProperties.GetCodeForPropertyValue("fns-4-5-base", PropertyEnum.Period, properties["period"]);
                if (convertedPeriod == properties["period"])
                {
                    throw new Exception("Failed to convert period value '" + properties["period"] +
                                                            "' to internal period code.");
                }

                PeriodsEnum periods;
                PeriodModifiersEnum modifiers;
                int periodNumber;
                PeriodParser.ParsePeriodsString(convertedPeriod, out periods, out modifiers, out periodNumber);
                titleInstance.Period = periods;
                titleInstance.PeriodModifiers = modifiers;
                titleInstance.PeriodNumber = periodNumber;
            }

            if (properties.ContainsKey("year") && !string.IsNullOrEmpty(properties["year"]))
            {
                titleInstance.Year = int.Parse(properties["year"]);
            }

            if ((titleDescription.FormModifiers & FormModifiersEnum.Corrections) != 0 && properties.ContainsKey("correction") && !string.IsNullOrEmpty(properties["correction"]))
            {
                var correctionNumber = int.Parse(properties["correction"]);

                // A correction of 0 leaves the Corrections flag and CorrectionNumber unset.
                if (correctionNumber != 0)
                {
                    titleInstance.FormModifiers |= FormModifiersEnum.Corrections;
                    titleInstance.CorrectionNumber = correctionNumber;
                }
            }

            return titleInstance;
        }
        catch (Exception ex)
        {
            throw new TitleResolveException(
                string.Format("Failed to parse format properties values while title instance resolving (gfv: {0}).", gfv),
                ex);
        }
    }

    /// <summary>
    /// Works in the form's own period scheme: the instance is denormalized, stepped back one period
    /// with TryGetPreviousCode, given correction 0 and the same form modifiers, and normalized
    /// again. Date-based instances are refused, and whenever the method returns false,
    /// previousTitleInstance is a default instance.
    /// </summary>
    public bool TryGetForPreviousPeriod(int gfv, TitleInstance currentTitleInstance, out TitleInstance previousTitleInstance)
    {
        previousTitleInstance = new TitleInstance();

        currentTitleInstance = Denormalize(gfv, currentTitleInstance);
        if (currentTitleInstance.Date != default(DateTime))
        {
            return false;
        }

        string previousThreeSymbolCode;
        int previousYear;

        if (!TryGetPreviousCode(currentTitleInstance.ToPeriodString(), currentTitleInstance.Year, out previousThreeSymbolCode, out previousYear))
        {
            return false;
        }

        previousTitleInstance = new TitleInstance
        {
            Year = previousYear,
            FormModifiers = currentTitleInstance.FormModifiers,
            CorrectionNumber = 0,
            Date = currentTitleInstance.Date,
        };
        // Period, PeriodModifiers and PeriodNumber are passed as out targets, so they are written
        // directly on the new instance.
        PeriodParser.ParsePeriodsString(previousThreeSymbolCode, out previousTitleInstance.Period, out previousTitleInstance.PeriodModifiers, out previousTitleInstance.PeriodNumber);

        previousTitleInstance = this.NormalizeTitleInstance(gfv, previousTitleInstance);

        return true;
    }

    /// <summary>
    /// Maps the form's period value to its single allowed internal code, steps that code back, and
    /// maps the result to the form's value again. For a quarterly code with number 1 in year Y, the
    /// result is the form's value for quarter 4 and year Y-1. Both out values stay null whenever
    /// the method returns false.
    /// </summary>
    public bool TryGetForPreviousPeriod(int gfv, string currentYearStr, string currentPeriodCode, out string previousYearStr, out string previousPeriodCode)
    {
        previousYearStr = null;
        previousPeriodCode = null;

        int currentYear;
        if (!int.TryParse(currentYearStr, out currentYear))
        {
            return false;
        }

        string currentTripleCode;
        if (!TryGetTripleCode(gfv, currentPeriodCode, out currentTripleCode))
        {
            return false;
        }

        string previousTripleCode;
        int previousYear;
        if (!TryGetPreviousCode(currentTripleCode, currentYear, out previousTripleCode, out previousYear))
        {
            return false;
        }

        previousPeriodCode = formatProperties.GetValueForPropertyCode(gfv, PropertyEnum.Period, previousTripleCode);
        // A null or unchanged result means the form has no value for the previous code.
        if (previousPeriodCode == null || previousPeriodCode == previousTripleCode)
        {
            return false;
        }

        previousYearStr = previousYear.ToString();

        return true;
    }

    /// <summary>
    /// TitleInstance is a value type, since it is used through Nullable's HasValue and Value, so
    /// this copy leaves the caller's instance untouched. A yearly instance gets the number of the
    /// last sub-period at the form's granularity; for a quarterly form that is period number 4. The
    /// period and modifiers are then always replaced with the form's.
    /// </summary>
    public TitleInstance Denormalize(int gfv, TitleInstance titleInstance)
    {
        var titleDescription = GetFormTitleDescription(gfv);
        var denormalized = titleInstance;
        if (titleInstance.IsYearly)
        {
            if (titleDescription.IsHalfyear)
            {
                denormalized.PeriodNumber = 2;
            }
            else if (titleDescription.IsQuarterly)
            {
                denormalized.PeriodNumber = 4;
            }
            else if (titleDescription.IsMonthly)
            {
                denormalized.PeriodNumber = 12;
            }
        }

        denormalized.Period = titleDescription.Period;
        denormalized.PeriodModifiers = titleDescription.PeriodModifiers;

        return denormalized;
    }

    /// <summary>
    /// Applies only to group ids 1 and 2 and to format 4 or 5 forms that have a period path. The
    /// serialized period is turned into the form's value, and that value back into a code from the
    /// form's conversion set. The instance changes only when this round trip yields a third code,
    /// different from both the serialized code and the form's value.
    /// </summary>
    private TitleInstance BackNormalizeTitleInstance(int gfv, TitleInstance titleInstance)
    {
        var groupId = IdHelperCore.GetGroupId(gfv);
        if (groupId != 1 && groupId != 2)
        {
            return titleInstance;
        }

        if (!classificationTrash.IsFormat4(gfv) && !classificationTrash.IsFormat5(gfv))
        {
            return titleInstance;
        }

        if (string.IsNullOrEmpty(formatProperties.GetPropertyInnerPath(gfv, PropertyEnum.Period)))
        {
            return titleInstance;
        }

        var serialized = titleInstance.ToPeriodString();
        var realValue = formatProperties.GetValueForPropertyCode(gfv, PropertyEnum.Period, serialized);
        if (serialized == realValue)
        {
            return titleInstance;
        }

        // The cast needs the concrete FormatProperties and throws InvalidCastException for any
        // other IFormatProperties; without a resolved binding the "fns-4-5-base" set is used.
        var propertiesBindingResolver = ((FormatProperties)formatProperties);
        var setName = propertiesBindingResolver.TryResolveBinding(gfv, propertiesBindingResolver.FormatPropertiesContainer)?.ConversionsSetName ?? "fns-4-5-base";
        var nattype = formatProperties.GetCodeForPropertyValue(setName, PropertyEnum.Period, realValue);
        if (nattype == serialized || nattype == realValue)
        {
            return titleInstance;
        }

        var natTitleInstance = titleInstance;
        PeriodsEnum periods;
        PeriodModifiersEnum modifiers;
        int periodNumber;
        PeriodParser.ParsePeriodsString(nattype, out periods, out modifiers, out periodNumber);
        natTitleInstance.Period = periods;
        natTitleInstance.PeriodModifiers = modifiers;
        natTitleInstance.PeriodNumber = periodNumber;

        return natTitleInstance;
    }

    /// <summary>
    /// Returns indexed &gt; path.
    /// Example: '/Файл/СведНП/@ОКТМО' → 'Файл/1/СведНП/1/ОКТМО'
    /// </summary>
    private string GetIndexedPath(string path)
    {
        // Every '@' in the path is removed, not only the one before the attribute, and any number
        // of leading slashes is trimmed.
        return string.Join("/1/", path.TrimStart('/').Replace("@", "").Split(new[] { '/' }));
    }

    /// <summary>
    /// Parses the code, picks the number of periods in a year from its granularity, and wraps the
    /// period number backwards; a code of any other granularity returns false.
    /// </summary>
    private static bool TryGetPreviousCode(string tripleCode, int year, out string previousTripleCode, out int previousYear)
    {
        previousTripleCode = null;
        previousYear = 0;

        PeriodsEnum value;
        PeriodModifiersEnum periodModifiersEnum;
        int number;
        if (!PeriodParser.TryParsePeriodsString(tripleCode, out value, out periodModifiersEnum, out number))
        {
            return false;
        }

        int numberOfMonthsInPeriod;
        if (value.IsYearly())
        {
            // numberOfMonthsInPeriod holds the count of periods in a year: 1 for yearly, 2 for
            // half-year, 4 for quarterly and 12 for monthly.
            numberOfMonthsInPeriod = 1;
        }
        else if (value.IsHalfyear())
        {
            numberOfMonthsInPeriod = 2;
        }
        else if (value.IsQuarterly())
        {
            numberOfMonthsInPeriod = 4;
        }
        else if (value.IsMonthly())
        {
            numberOfMonthsInPeriod = 12;
        }
        else
        {
            return false;
        }

        PeriodsEnum newPeriodsEnum = value;
        // The Additional modifier is cleared from the previous code, and the other modifiers are
        // kept.
        PeriodModifiersEnum newPeriodModifiersEnum = periodModifiersEnum & (~PeriodModifiersEnum.Additional);
        // Wraps backwards within the year: quarter 1 gives ((1 + 4 - 2) % 4) + 1 = 4, quarter 3
        // gives (5 % 4) + 1 = 2, and a yearly number 1 stays 1.
        int newNumber = ((number + numberOfMonthsInPeriod - 2) % numberOfMonthsInPeriod) + 1;

        previousTripleCode = CreateTripleCode(newPeriodsEnum, newPeriodModifiersEnum, newNumber);
        // The year goes back only when the current number was 1 or lower, so quarter 1 becomes
        // quarter 4 of the previous year.
        previousYear = (number - 1 <= 0) ? year - 1 : year;

        return true;
    }

    /// <summary>
    /// Writes the modifiers and period as binary digits of their enum values and the number in
    /// decimal; for example, modifiers 0, period 8 and number 3 give "0-1000-3".
    /// </summary>
    private static string CreateTripleCode(PeriodsEnum period, PeriodModifiersEnum periodModifiers, int periodNumber)
    {
        var periodCode = Convert.ToString((int)period, 2);
        var periodModifierCode = Convert.ToString((int)periodModifiers, 2);
        return $"{periodModifierCode}-{periodCode}-{periodNumber}";
    }

    /// <summary>
    /// Looks up every internal code for the form's period value and keeps those suitable for the
    /// form's "periods" and "period-modifiers" properties; a missing modifiers property counts as
    /// "0".
    /// </summary>
    private bool TryGetTripleCode(int gfv, string periodCode, out string tripleCode)
    {
        PeriodsEnum formPeriod;
        PeriodModifiersEnum formPeriodModifiers;
        tripleCode = null;
        var allTripleCodesForPeriodCode = formatProperties.GetCodesForPropertyValue(gfv, PropertyEnum.Period, periodCode);
        if (allTripleCodesForPeriodCode.Count == 0)
        {
            return false;
        }

        if (!EnumParser.TryParseEnum(classification.GetForm(gfv).Properties["periods"], out formPeriod, 2, false))
        {
            return false;
        }

        if (!EnumParser.TryParseEnum(classification.GetForm(gfv).Properties["period-modifiers"] ?? "0", out formPeriodModifiers, 2, false))
        {
            return false;
        }

        var allAllowedTripleCodesForPeriodCode = allTripleCodesForPeriodCode.Where(c => IsAllowedTripleCode(c, formPeriod, formPeriodModifiers)).ToList();
        // Both no suitable code and several suitable codes return false, so an ambiguous value is
        // never resolved to one of its codes.
        if (allAllowedTripleCodesForPeriodCode.Count != 1)
        {
            return false;
        }

        tripleCode = allAllowedTripleCodesForPeriodCode.Single();
        return true;
    }

    private static bool IsAllowedTripleCode(string tripleCode, PeriodsEnum formPeriod, PeriodModifiersEnum formPeriodModifiers)
    {
        PeriodDescriptor period;
        return PeriodDescriptor.TryParse(tripleCode, out period) &&
               period.IsSuitableFor(formPeriod, formPeriodModifiers);
    }
}
