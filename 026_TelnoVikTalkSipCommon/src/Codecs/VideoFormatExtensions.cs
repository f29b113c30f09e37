using System;
using System.Collections.Generic;
using System.Linq;

using SIPSorceryMedia.Abstractions;

using TelnoVik.Talk.Sip.Common.Codecs.H264;

namespace TelnoVik.Talk.Sip.Common.Codecs;

/// <summary>
/// Maps a codec name, matched case-insensitively, to the payload type that ToDefaultFormat assigns.
/// Clock rates here are not used.
/// </summary>
public static class VideoFormatExtensions
{
    private static readonly IReadOnlyDictionary<string, VideoFormat> VideoRtpCodecsPriority = new Dictionary<string, VideoFormat>(StringComparer.InvariantCultureIgnoreCase)
    {
        {"VP9", new VideoFormat(VideoCodecsEnum.VP9, 100, 90000)},
        {"VP8", new VideoFormat(VideoCodecsEnum.VP8, 100, 90000)},
        {"H264", new VideoFormat(VideoCodecsEnum.H264, 99, 90000)},
    };

    /// <summary>
    /// Returns null for any codec other than H264. An H264 format with no parameters, or no
    /// profile-level-id, gets the shared Default (Level 1). The name check is an exact,
    /// case-sensitive match.
    /// </summary>
    public static H264ProfileLevelId? TryParseH264ProfileLevel(this VideoFormat videoFormat)
    {
        if (videoFormat.FormatName != H264Constant.H264CodecName)
            return null;

        if (string.IsNullOrEmpty(videoFormat.Parameters))
            return H264ProfileLevelId.Default; // default is used

        // A profile-level-id that is not valid hex makes Parse throw, and the exception reaches
        // the caller.
        var fmtpOption = FmtpOption.Parse(videoFormat.Parameters);
        if (fmtpOption.Options.TryGetValue(H264Constant.ProfileLevelId, out var profile))
            return H264ProfileLevelId.Parse(profile);

        return H264ProfileLevelId.Default; // default is used
    }

    /// <summary>
    /// Нужен для обработки сложных format из NY, пример: 640x480;max-mbps=108000;max-smbp=108000;max-fs=3600, 640x480x15;max-mbps=108000;max-smbps=108000, 176x144x30;max-mbps=108000;max-smbps108000, 320x240x30;max-mbps=108000;max-smbps=108000, 0xvga
    /// по спеке должно быть так, каждый фомат перечислен через запятую 176x144x30;max-mbps=108000;max-smbps108000,320x240x30;max-mbps=108000;max-smbps=108000
    /// </summary>
    /// <param name="videoFormat"></param>
    /// <returns></returns>
    public static VideoFormat H264WithoutExtensions(this VideoFormat videoFormat)
    {
        // Every fmtp key not in this list is dropped, including max-fs, max-mbps and similar
        // limits. Format ID, name and clock rate are copied unchanged.
        var allowedOptions = new[]
        {
            H264Constant.ProfileLevelId, H264Constant.PacketizationMode,
            // по спецификации PacketizationMode необходим но можно и без него, так как он может быть выставлен по умолчанию 0 см rfc6184 стр 12
        };
        var option = FmtpOption.Create(FmtpOption.Parse(videoFormat.Parameters).Options
                                                  .Where(x => allowedOptions.Contains(x.Key)));


        var result = new VideoFormat(videoFormat.FormatID, videoFormat.FormatName, videoFormat.ClockRate, option.ToString());

        return result;
    }

    /// <summary>
    /// Replaces the payload ID with the one from the priority table, for example H264 becomes 99
    /// and VP8 becomes 100. Name, clock rate and parameters are kept. Codecs not in the table are
    /// returned as they are.
    /// </summary>
    public static VideoFormat ToDefaultFormat(this VideoFormat format)
    {
        if (VideoRtpCodecsPriority.TryGetValue(format.FormatName, out var codec))
        {
            if (format.FormatName == H264Constant.H264CodecName)
            {
                return new VideoFormat(codec.FormatID, format.FormatName, format.ClockRate, format.Parameters);
            }
            return new VideoFormat(codec.FormatID, format.FormatName, format.ClockRate, format.Parameters);
        }
        return format;
    }
}
