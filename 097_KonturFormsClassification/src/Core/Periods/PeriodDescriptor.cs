/*
 * Holds a parsed period description: its kind, its modifiers and its number. It decides whether it
 * fits a form's period flags or a concrete SimplePeriod. Parsing is left to PeriodParser, and the
 * flag checks are bitwise tests on the two enums.
 */
using Kontur.FormsClassification.FormatsProperties;

namespace Kontur.FormsClassification.Core.Periods
{
    public class PeriodDescriptor
    {
        internal PeriodDescriptor(PeriodModifiersEnum periodModifiers, PeriodsEnum period, int periodNumber)
        {
            PeriodModifiers = periodModifiers;
            Period = period;
            PeriodNumber = periodNumber;
        }

        public PeriodModifiersEnum PeriodModifiers { get; }
        public PeriodsEnum Period { get; }
        public int PeriodNumber { get; }

        internal static bool TryParse(string serializedDescriptor, out PeriodDescriptor descriptor)
        {
            // On a parse failure the out value is null and the method returns false.
            if (PeriodParser.TryParsePeriodsString(serializedDescriptor, out var period, out var periodModifiers,
                out var periodNumber))
            {
                descriptor = new PeriodDescriptor(periodModifiers, period, periodNumber);
                return true;
            }

            descriptor = null;
            return false;
        }

        internal bool IsSuitableFor(PeriodsEnum formPeriod, PeriodModifiersEnum formPeriodModifiers)
        {
            // Both tests must pass: the periods must share a flag, and the modifiers must agree as
            // checked below.
            return IsSuitablePeriod(Period, formPeriod) && IsSuitablePeriodModifiers(PeriodModifiers, formPeriodModifiers);
        }

        internal bool IsSuitableFor(SimplePeriod simplePeriod)
        {
            // Matches when the descriptor, converted with the candidate's year, equals the
            // candidate. A descriptor that cannot convert gives null, which never equals a
            // non-null period.
            return TitleInstanceConverter
                .TryConvertToSimplePeriod(Period, PeriodNumber, simplePeriod.Year) == simplePeriod;
        }

        private static bool IsSuitablePeriod(PeriodsEnum descriptorPeriod, PeriodsEnum formPeriod)
        {
            // Treats PeriodsEnum as bit flags, and one shared bit is enough.
            return (descriptorPeriod & formPeriod) != PeriodsEnum.NullPeriod;
        }

        private static bool IsSuitablePeriodModifiers(PeriodModifiersEnum descriptorPeriodModifiers, PeriodModifiersEnum formPeriodModifiers)
        {
            const PeriodModifiersEnum hasPeriodModifierMask = PeriodModifiersEnum.HasPeriodModifier;
            // The bits under HasPeriodModifier must be identical on both sides, so a descriptor
            // with that marker never fits a form without it, and the reverse holds too.
            if ((descriptorPeriodModifiers & hasPeriodModifierMask) != (formPeriodModifiers & hasPeriodModifierMask))
            {
                return false;
            }
            // Every modifier bit of the descriptor must also be set on the form, while the form
            // may carry extra ones.
            return (descriptorPeriodModifiers & ~formPeriodModifiers) == PeriodModifiersEnum.NullPeriodModifier;
        }
    }
}
