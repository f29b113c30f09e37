/*
 * Carries the formats chosen for a call, with flags derived from which ones are set.
 * VideoFormatExt pairs a chosen video format with the stream label of its SDP media line.
 */
using System;

using SIPSorcery.Net;

using SIPSorceryMedia.Abstractions;

using TelnoVik.Talk.Sip.Common.Codecs.H264;

namespace TelnoVik.Talk.Sip.Common.Codecs
{
    public class SipCodecsInformation
    {
        private VideoFormatExt? _slidesVideoFormat;

        /// <summary>
        /// Every property of this shared instance is null, so both IsIncorrect and IsOnlyAudio are
        /// true for it.
        /// </summary>
        public static SipCodecsInformation Incorrect = new SipCodecsInformation();

        public AudioFormat? AudioFormat { get; set; }
        public SDPAudioVideoMediaFormat? RtpEventFormat { get; set; }
        public VideoFormatExt? VideoFormat { get; set; }
        public VideoFormatExt? SlidesVideoFormat
        {
            get => _slidesVideoFormat;
            // The event fires only for non-null values and passes the inner VideoFormat, without
            // the stream label.
            set
            {
                _slidesVideoFormat = value;
                if (_slidesVideoFormat != null)
                    SlidesVideoFormatChanged?.Invoke(_slidesVideoFormat.Value.VideoFormat);
            }
        }
        public SDPBfcpMediaFormat? BfcpFormat { get; set; }
        /// <summary>
        /// Looks only at VideoFormat and ignores SlidesVideoFormat.
        /// </summary>
        public bool             IsOnlyAudio => VideoFormat is null;

        public bool IsIncorrect => AudioFormat is null;

        public bool HasBfcp => BfcpFormat is not null;

        public event Action<VideoFormat> SlidesVideoFormatChanged;
    }

    public struct VideoFormatExt
    {
        public VideoFormat VideoFormat     { get; init; }
        public string StreamLabel     { get; init; }
    }
}
