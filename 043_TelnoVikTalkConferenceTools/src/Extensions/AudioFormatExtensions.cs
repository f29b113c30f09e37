/*
 * Fills in and checks the codec of an audio format. A format whose codec is still Unknown gets one
 * picked from its format name. ValidateCodec then throws for any format that is still Unknown, so
 * calling WithParsedCoded first lets formats named opus, g722, pcmu or pcma pass.
 */
using System;
using SIPSorceryMedia.Abstractions;

namespace TelnoVik.Talk.ConferenceTools.Extensions
{
    public static class AudioFormatExtensions
    {
        public static AudioFormat WithParsedCoded(this AudioFormat audioFormat)
        {
            if (audioFormat.Codec != AudioCodecsEnum.Unknown)
                return audioFormat;
            
            var codec = AudioCodecsEnum.Unknown;
            // Matching ignores case, so "OPUS" and "Opus" both map to OPUS, and any other name
            // leaves Unknown. A null FormatName throws NullReferenceException here.
            switch (audioFormat.FormatName.ToLower())
            {
                case "opus":
                    codec = AudioCodecsEnum.OPUS;
                    break;
                case "g722":
                    codec = AudioCodecsEnum.G722;
                    break;
                case "pcmu":
                    codec = AudioCodecsEnum.PCMU;
                    break;
                case "pcma":
                    codec = AudioCodecsEnum.PCMA;
                    break;
            }
            audioFormat.Codec = codec;
            return audioFormat;
        }

        public static void ValidateCodec(this AudioFormat audioFormat)
        {
            if (audioFormat.Codec == AudioCodecsEnum.Unknown)
                throw new NotSupportedException($"Для формата {audioFormat.FormatName} не задан тип кодека");
        }
    }
}
