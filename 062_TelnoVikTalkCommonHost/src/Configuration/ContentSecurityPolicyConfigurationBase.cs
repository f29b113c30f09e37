/*
 * Init-only settings with one nullable string per Content-Security-Policy directive, plus a report
 * URI. The report-only configuration derives from it.
 */
namespace TelnoVik.Talk.Common.Host.Configuration;

public class ContentSecurityPolicyConfigurationBase
{
    public string? DefaultSrc { get; init; }
    public string? ChildSrc { get; init; }
    public string? ConnectSrc { get; init; }
    public string? FontSrc { get; init; }
    public string? WorkerSrc { get; init; }
    public string? FrameSrc { get; init; }
    public string? FrameAncestors { get; init; }
    public string? ImgSrc { get; init; }
    public string? MediaSrc { get; init; }
    public string? ScriptSrc { get; init; }
    public string? StyleSrc { get; init; }
    public string? ObjectSrc { get; init; }

    /// <summary>
    /// Unlike the source directives, this names where violation reports are sent, not which sources
    /// are allowed.
    /// </summary>
    public string? ReportUri { get; init; }
}
