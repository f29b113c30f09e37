/*
 * Holds the gateway's bound settings on top of the inherited common SIP settings: the WebSocket
 * port, video aspect ratio, per-frame pixel targets for video and slides, allowed frame rates and
 * resolution levels.
 */
using TelnoVik.Talk.Sip.Common.Configuration;

namespace TelnoVik.Talk.SipGateway.Configuration;

internal class SipGatewayConfiguration : SipConfiguration
{
    public int WebSocketPort { get; set; }

    public int AspectRatioWidth { get; set; }
    public int AspectRatioHeight { get; set; }
    public int TargetPixelPerFrame { get; set; } // для видео
    public int SlidesTargetPixelPerFrame { get; set; } // для демонстрации экрана (слайды)

    public int[] AvailableFps { get; set; } = null!;
    
    /// <summary>
    /// Replaced by a non-empty HOSTNAME environment variable when the options are built.
    /// </summary>
    public string? SipHostName { get; set; }
    
    /// <summary>
    /// Выставляется из конфига Video:ResolutionLevels
    /// </summary>
    public ResolutionLevel[] ResolutionLevels { get; set; } = null!;
}
