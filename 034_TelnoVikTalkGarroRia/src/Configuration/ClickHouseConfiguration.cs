/*
 * Plain settings holder for a ClickHouse endpoint and its login credentials, defaulting every
 * value to empty.
 */
namespace TelnoVik.Talk.GarroRia.Configuration;

public class ClickHouseConfiguration
{
    /// <summary>
    /// Setters are public, so these values can still be changed after binding, unlike the init-only
    /// portal settings.
    /// </summary>
    public string ClickHouseUri { get; set; } = string.Empty;
    public string ClickHouseUserLogin { get; set; } = string.Empty;
    public string ClickHouseUserPassword { get; set; } = string.Empty;
}
