using System.Collections.Generic;

namespace TelnoVik.Formats.Fns
{
    /// <summary>
    /// Reads a requisite of an FNS report by name (a path such as "НПЮЛ@ИННЮЛ"); null when there is none.
    /// </summary>
    public interface IRequisitesReader
    {
        string Read(string name);
    }

    /// <summary>
    /// Values of requisites read so far, by name; a name may hold several values.
    /// </summary>
    public interface IRequisiteCache
    {
        void Add(string requisiteName, string value);

        bool Contains(string requisiteName);

        string GetValue(string requisiteName);

        IList<string> GetValues(string requisiteName);
    }

    /// <summary>
    /// Kind of a reporting period: a month, quarter, half-year, nine months or year, or the months or
    /// quarters from the start of the year.
    /// </summary>
    public enum ReportingPeriodType
    {
        Undefined,
        Monthly,
        Quarterly,
        Semiannual,
        NineMonths,
        Annual,
        GrowingMonthly,
        GrowingQuarterly
    }
}
