using System;

namespace Kontur.FormsClassification.FormatsProperties
{
    /// <summary>
    /// Properties a format describes; the lowercase name is the property name in the formats-properties sets.
    /// </summary>
    public enum PropertyEnum
    {
        Period,
        Year,
        Date,
        Correction,
        Code,
        PeriodCode,
        DocPeriodAccounting
    }

    /// <summary>
    /// Period flags; in the "modifiers-period-number" codes the period part is written in binary.
    /// </summary>
    [Flags]
    public enum PeriodsEnum
    {
        None = 0,
        NullPeriod = 0,
        Year = 1,
        Halfyear = 2,
        Quarter = 4,
        Month = 8,
        Decade = 16,
        Week = 32,
        Date = 64,
        OtherPeriods = 128,
        AllPeriods = Year | Halfyear | Quarter | Month | Decade | Week | Date | OtherPeriods
    }

    [Flags]
    public enum PeriodModifiersEnum
    {
        NullPeriodModifier = 0,
        Cumulative = 1,
        LastPeriodForLikvidation = 2,
        Reorganization = 4,
        IntermidiateOrFinal = 8,
        Partnership = 16,
        Additional = 32,
        UlLikv = 64,
        UlItog = 128,
        /// <summary>
        /// The modifiers a period code and a form must agree on exactly.
        /// </summary>
        HasPeriodModifier = LastPeriodForLikvidation | Reorganization | IntermidiateOrFinal | UlLikv | UlItog
    }

    [Flags]
    public enum FormModifiersEnum
    {
        NullFormModifier = 0,
        Corrections = 1
    }

    public enum RestrictionsType
    {
        Month,
        Quarter
    }
}
