/*
 * Maps period codes of forms to SimplePeriod values and back, using the code-to-descriptor lists
 * from FormatProperties and form data from IClassification. A period code becomes a SimplePeriod
 * when its PeriodDescriptor is found among the codes suitable for the gfv and the descriptor's
 * period and number are converted with the given year. Going the other way, the code keeps every
 * code whose descriptor converts to an equal SimplePeriod. Code listings start from a gf, or from
 * a gfv through IdHelperCore.GetGF, and visit each variant form of that format. The interdoc
 * versions leave out the Reorganization, IntermidiateOrFinal and LastPeriodForLikvidation
 * modifiers.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Kontur.FormsClassification.FormatsProperties;
using Kontur.FormsClassification.Tools;

namespace Kontur.FormsClassification.Core.Periods
{
    internal class PeriodConverter : IPeriodConverter
    {
        private readonly IClassification classification;
        private readonly FormatProperties formatProperties;

        public PeriodConverter(IClassification classification, FormatProperties formatProperties)
        {
            this.classification = classification;
            this.formatProperties = formatProperties;
        }

        public IEnumerable<CodeWithDescriptor> GetCodesWithDescriptor(int gfv, SimplePeriod simplePeriod)
        {
            // Lazy: the filter runs only when the caller enumerates. A code matches when its
            // descriptor, converted with the period's year, equals the given period.
            return formatProperties
                .GetAllCodesWithDescriptorSuitableFor(gfv)
                .Where(codeWithDescriptor => codeWithDescriptor.Descriptor.IsSuitableFor(simplePeriod));
        }

        public DatePeriod GetDatePeriod(int gfv, SimplePeriod simplePeriod)
        {
            // The form's cumulative flag decides whether the range starts on 1 January or at the
            // period's own start, as SimplePeriod.ToDatePeriod shows.
            var isCumulative = classification.GetForm(gfv).IsCumulative();
            return simplePeriod.ToDatePeriod(isCumulative);
        }

        public SimplePeriod TryConvertToSimplePeriod(int gfv, int year, string periodCode)
        {
            // Returns null when no code suitable for the gfv equals periodCode. It also returns
            // null when the descriptor's period and number cannot form a SimplePeriod, such as
            // month 13, because TitleInstanceConverter catches that error.
            var descriptor = TryConvertToDescriptor(gfv, periodCode);
            return descriptor == null
                ? null
                : TitleInstanceConverter.TryConvertToSimplePeriod(descriptor.Period, descriptor.PeriodNumber, year);
        }

        private IEnumerable<CodeWithDescriptor> GetCodesForGf(int gf, SimplePeriod simplePeriod)
        {
            // Because this is an iterator, a format without variants throws only when the result
            // is first enumerated, not when the method is called.
            var variants = classification.GetFormat(gf).Variants
                           ?? throw new InvalidOperationException($"Variants not found for: '{gf}'");

            // Each variant id is resolved to its form, and that form's Id drives the code lookup,
            // so codes come from every variant in variant order.
            var suitableCodes = variants
                .Select(classification.GetForm)
                .SelectMany(form => formatProperties.GetAllCodesWithDescriptorSuitableFor(form.Id)
                    .Where(codeWithDescriptor => codeWithDescriptor.Descriptor.IsSuitableFor(simplePeriod)));

            foreach (var codeWithDescriptor in suitableCodes)
            {
                yield return codeWithDescriptor;
            }
        }

        private PeriodDescriptor TryConvertToDescriptor(int gfv, string periodCode)
        {
            // The comparison is ordinal and case-sensitive; if several entries share the code, the
            // first one's descriptor is used.
            return formatProperties.GetAllCodesWithDescriptorSuitableFor(gfv)
                .FirstOrDefault(d => d.PeriodCode == periodCode)
                ?.Descriptor;
        }

        public IEnumerable<ClassificationGfvYearCode> GetPreviousCodes(int gfv, SimplePeriod simplePeriod)
        {
            // Steps back one period, into the previous year when needed, then lists the codes of
            // every variant of the gfv's format, not only of the gfv itself.
            var previousSimplePeriod = simplePeriod.GetPrevious();
            return GetCodes(IdHelperCore.GetGF(gfv), previousSimplePeriod);
        }

        public IEnumerable<ClassificationGfvYearCode> GetCodes(int gf, SimplePeriod simplePeriod)
        {
            var codes = GetCodesForGf(gf, simplePeriod);
            foreach (var codeWithDescriptor in codes)
            {
                // The year is taken from the requested period, not from the descriptor.
                yield return new ClassificationGfvYearCode(codeWithDescriptor.Gfv, simplePeriod.Year,
                    codeWithDescriptor.PeriodCode);
            }
        }

        public IEnumerable<ClassificationGfvYearCode> GetCodesForInterdoc(int gf, SimplePeriod simplePeriod)
        {
            var codes = GetCodesForGf(gf, simplePeriod);
            foreach (var codeWithDescriptor in codes)
            {
                var periodModifiers = codeWithDescriptor.Descriptor.PeriodModifiers;

                // Skips codes whose descriptor modifiers report Is for any of these three flags.
                if (periodModifiers.Is(PeriodModifiersEnum.Reorganization)
                    || periodModifiers.Is(PeriodModifiersEnum.IntermidiateOrFinal)
                    || periodModifiers.Is(PeriodModifiersEnum.LastPeriodForLikvidation))
                {
                    continue;
                }

                yield return new ClassificationGfvYearCode(codeWithDescriptor.Gfv, simplePeriod.Year,
                    codeWithDescriptor.PeriodCode);
            }
        }

        public IEnumerable<ClassificationGfvYearCode> GetPreviousCodes(int gfv, int year, string periodCode)
        {
            // An unknown code or an invalid period gives an empty sequence here, not null.
            var simplePeriod = TryConvertToSimplePeriod(gfv, year, periodCode);
            if (simplePeriod != null)
            {
                return GetPreviousCodes(gfv, simplePeriod);
            }

            return Enumerable.Empty<ClassificationGfvYearCode>();
        }

        public IEnumerable<ClassificationGfvYearCode> GetPreviousCodesForInterdoc(int gfv, int year, string periodCode)
        {
            // As an iterator, this method runs none of the lookups or checks below until the
            // result is first enumerated.
            var gf = IdHelperCore.GetGF(gfv);

            var variants = classification.GetFormat(gf).Variants
                           ?? throw new InvalidOperationException($"Variants not found for: '{gf}'");
            // Yields nothing when the code does not map to a period for this gfv.
            var simplePeriod = TryConvertToSimplePeriod(gfv, year, periodCode);
            if (simplePeriod == null)
                yield break;
            var previousSimplePeriod = simplePeriod.GetPrevious();
            // Repeats the lookup made inside TryConvertToSimplePeriod, this time to read the
            // current code's modifiers.
            var currentPeriodDescriptor = TryConvertToDescriptor(gfv, periodCode);
            if (currentPeriodDescriptor == null)
                yield break;

            // Removes the three modifiers that interdoc ignores from the current code's modifiers,
            // using Exclude.
            var clearedCurrentPeriodModifiers = currentPeriodDescriptor.PeriodModifiers
                .Exclude(PeriodModifiersEnum.Reorganization)
                .Exclude(PeriodModifiersEnum.IntermidiateOrFinal)
                .Exclude(PeriodModifiersEnum.LastPeriodForLikvidation);

            foreach (var v in variants)
            {
                var formFromClassification = classification.GetForm(v);
                // The modifiers the variant form itself declares. Only those also found on the
                // cleared current modifiers take part in the match.
                var modifiersFromClassification = formFromClassification.GetPeriodModifiers();
                var codes = GetCodesWithDescriptor(v, previousSimplePeriod);
                foreach (var codeWithDescriptor in codes)
                {
                    var intersected = clearedCurrentPeriodModifiers.Intersect(modifiersFromClassification);
                    // Keeps a previous-period code only when its modifiers equal that intersection
                    // exactly, so any extra or missing modifier excludes it.
                    if (codeWithDescriptor.Descriptor.PeriodModifiers == intersected)
                    {
                        // Uses the previous period's year, which differs from the input year when
                        // the period wraps: quarter 1 of 2020 gives year 2019.
                        yield return new ClassificationGfvYearCode(codeWithDescriptor.Gfv, previousSimplePeriod.Year,
                            codeWithDescriptor.PeriodCode);
                    }
                }
            }
        }

        public IEnumerable<ClassificationGfvYearCode> GetPreviousCodesForInterdoc(int gfv, SimplePeriod simplePeriod)
        {
            // Works like GetPreviousCodes but goes through the interdoc filter, so codes with the
            // three excluded modifiers are dropped.
            var previousSimplePeriod = simplePeriod.GetPrevious();
            return GetCodesForInterdoc(IdHelperCore.GetGF(gfv), previousSimplePeriod);
        }
    }
}
