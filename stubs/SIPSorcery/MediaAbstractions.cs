// Stand-in for SIPSorceryMedia.Abstractions (not served by NuGet in the forked form the parts use): audio/video format data types.
using System;

namespace SIPSorceryMedia.Abstractions
{
    public enum AudioCodecsEnum { PCMU, GSM, G723, DVI4, LPC, PCMA, G722, L16, QCELP, CN, G729, OPUS, PCM_S16LE, Unknown }

    public enum VideoCodecsEnum { VP8, VP9, H264, H265, JPEG, Unknown }

    public enum SDPWellKnownMediaFormatsEnum
    {
        PCMU = 0, GSM = 3, G723 = 4, DVI4 = 5, LPC = 7, PCMA = 8, G722 = 9, L16 = 11, QCELP = 12, CN = 13, G729 = 18, H261 = 31, H263 = 34
    }

    public struct AudioFormat
    {
        public const int DEFAULT_CLOCK_RATE = 8000;
        public const int DEFAULT_CHANNEL_COUNT = 1;

        public AudioCodecsEnum Codec { get; set; }
        public int FormatID { get; set; }
        public string FormatName { get; set; }
        public int ClockRate { get; set; }
        public int RtpClockRate { get; set; }
        public int ChannelCount { get; set; }
        public string Parameters { get; set; }

        public AudioFormat(SDPWellKnownMediaFormatsEnum wellKnown)
            : this(AudioCodecByName(wellKnown.ToString()), (int)wellKnown,
                   wellKnown == SDPWellKnownMediaFormatsEnum.G722 ? 16000 : DEFAULT_CLOCK_RATE, DEFAULT_CHANNEL_COUNT)
        {
            if (wellKnown == SDPWellKnownMediaFormatsEnum.G722) RtpClockRate = 8000;
        }

        public AudioFormat(AudioCodecsEnum codec, int formatID, int clockRate = DEFAULT_CLOCK_RATE, int channelCount = DEFAULT_CHANNEL_COUNT, string parameters = null)
            : this(formatID, codec == AudioCodecsEnum.OPUS ? "opus" : codec.ToString(), clockRate, channelCount, parameters)
        {
            Codec = codec;
        }

        public AudioFormat(int formatID, string formatName, int clockRate = DEFAULT_CLOCK_RATE, int channelCount = DEFAULT_CHANNEL_COUNT, string parameters = null)
        {
            FormatID = formatID;
            FormatName = formatName;
            ClockRate = clockRate;
            RtpClockRate = clockRate;
            ChannelCount = channelCount;
            Parameters = parameters;
            Codec = AudioCodecByName(formatName);
        }

        public bool IsEmpty() => FormatName == null;

        public static AudioCodecsEnum AudioCodecByName(string name)
        {
            if (name == null) return AudioCodecsEnum.Unknown;
            return Enum.TryParse<AudioCodecsEnum>(name, true, out var codec) ? codec : AudioCodecsEnum.Unknown;
        }

        public override string ToString() => $"{FormatID} {FormatName}/{ClockRate}/{ChannelCount}";
    }

    public struct VideoFormat
    {
        public const int DEFAULT_CLOCK_RATE = 90000;

        public VideoCodecsEnum Codec { get; set; }
        public int FormatID { get; set; }
        public string FormatName { get; set; }
        public int ClockRate { get; set; }
        public string Parameters { get; set; }

        public VideoFormat(VideoCodecsEnum codec, int formatID, int clockRate = DEFAULT_CLOCK_RATE, string parameters = null)
            : this(formatID, codec.ToString(), clockRate, parameters)
        {
        }

        public VideoFormat(int formatID, string formatName, int clockRate = DEFAULT_CLOCK_RATE, string parameters = null)
        {
            FormatID = formatID;
            FormatName = formatName;
            ClockRate = clockRate;
            Parameters = parameters;
            Codec = formatName != null && Enum.TryParse<VideoCodecsEnum>(formatName, true, out var codec) ? codec : VideoCodecsEnum.Unknown;
        }

        public bool IsEmpty() => FormatName == null;

        public override string ToString() => $"{FormatID} {FormatName}/{ClockRate}";
    }
}
