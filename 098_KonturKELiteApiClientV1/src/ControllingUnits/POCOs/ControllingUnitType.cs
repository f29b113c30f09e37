namespace Kontur.KELite.Api.Client.V1.ControllingUnits.POCOs
{
    /// <summary>The kind of a controlling unit (regulator office).</summary>
    public enum ControllingUnitType
    {
        Unknown,
        Fns,
        RegionalDepartmentPfr,
        NationalDepartmentPfr,
        Fss,
        Rosstat
    }
}
