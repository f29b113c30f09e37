namespace TelnoVik.Formats.ProviderProtocol
{
    /// <summary>
    /// Outcome of a provider's check of a report: errors, only warnings, or none.
    /// </summary>
    public enum CheckResult
    {
        OK,
        Warning,
        Error
    }
}
