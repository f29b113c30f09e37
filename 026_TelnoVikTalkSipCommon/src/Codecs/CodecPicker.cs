/*
 * Chooses the media formats for a call from an SDP offer and collects them in a
 * SipCodecsInformation. PickCodecForCall walks every media line. Audio lines go through a fixed
 * preference list of audio codec names, and video lines through a preference table keyed by
 * rtpmap. Application lines whose transport mentions BFCP hand over their BFCP format. H264 gets
 * extra handling in SelectBestH264Level, which ranks the offered variants by profile-level-id,
 * prefers packetization-mode 0 and rewrites the fmtp parameters before building a new VideoFormat.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using JetBrains.Annotations;

using SIPSorcery.Net;

using SIPSorceryMedia.Abstractions;

using TelnoVik.Talk.Sip.Common.Codecs.H264;

namespace TelnoVik.Talk.Sip.Common.Codecs
{
    [PublicAPI]
    public static class CodecPicker
    {
        public static SipCodecsInformation PickCodecForCall(SDP? offerSdp)
        {
            // A null offer yields the shared Incorrect instance, whose AudioFormat is null so
            // IsIncorrect is true; every null call returns that same object.
            if (offerSdp is null)
                return SipCodecsInformation.Incorrect;

            var sipCodecsInformation = new SipCodecsInformation();
            // Each media line is handled on its own. With several audio lines, the last one
            // processed decides AudioFormat and RtpEventFormat, and either may become null if that
            // line has no match.
            foreach (var media in offerSdp.Media)
            {
                switch (media.Media)
                {
                    case SDPMediaTypesEnum.audio:
                        sipCodecsInformation.AudioFormat     = PickAudioCodec(media.MediaFormats.Values);
                        sipCodecsInformation.RtpEventFormat  = PickRtpEventFormat(media.MediaFormats.Values);
                        break;
                    case SDPMediaTypesEnum.video:
                        // The first video line fills VideoFormat whatever its content type, and a
                        // later line marked main overwrites it. A slides line that comes before
                        // any other video line therefore also becomes the main video.
                        if (sipCodecsInformation.VideoFormat == null || media.ContentType == SDPMediaContentTypeEnum.main)
                        {
                            var videoFormat = PickVideoCodec(media.MediaFormats.Values.ToList());
                            // When no offered format is in the preference table nothing is
                            // assigned, so an earlier choice stays.
                            if (videoFormat != null)
                                sipCodecsInformation.VideoFormat = new VideoFormatExt
                                    {
                                        VideoFormat = videoFormat.Value,
                                        StreamLabel = media.StreamLabel
                                    };
                        }
                        // Assigning a value to SlidesVideoFormat raises SlidesVideoFormatChanged
                        // through the property setter.
                        if (media.ContentType == SDPMediaContentTypeEnum.slides)
                        {
                            var videoFormatForSlides = PickVideoCodec(media.MediaFormats.Values.ToList());
                            if (videoFormatForSlides != null)
                                sipCodecsInformation.SlidesVideoFormat = new VideoFormatExt
                                    {
                                        VideoFormat = videoFormatForSlides.Value,
                                        StreamLabel = media.StreamLabel
                                    };
                        }
                        break;
                    case SDPMediaTypesEnum.application:
                        // The match is a case-insensitive substring test on the transport, so any
                        // transport containing bfcp qualifies, for example TCP/BFCP.
                        if (media.Transport.Contains("bfcp", StringComparison.InvariantCultureIgnoreCase))
                            sipCodecsInformation.BfcpFormat = media.BfcpMediaFormat;
                        break;
                }
            }
            return sipCodecsInformation;
        }

        /// <summary>
        /// Groups formats by their rtpmap string with case-insensitive keys, so "h264/90000"
        /// and "H264/90000" land in the same list.
        /// </summary>
        private static Dictionary<string, List<SDPAudioVideoMediaFormat>> CreateMediaFormatsHashMap([NotNull] List<SDPAudioVideoMediaFormat> mediaFormat)
        {
            var result = new Dictionary<string, List<SDPAudioVideoMediaFormat>>(StringComparer.InvariantCultureIgnoreCase);
            foreach (var sdpAudioVideoMediaFormat in mediaFormat)
            {
                if (result.ContainsKey(sdpAudioVideoMediaFormat.Rtpmap))
                    result[sdpAudioVideoMediaFormat.Rtpmap].Add(sdpAudioVideoMediaFormat);
                else
                    result.Add(sdpAudioVideoMediaFormat.Rtpmap, new List<SDPAudioVideoMediaFormat> {sdpAudioVideoMediaFormat});
            }

            return result;
        }

        /// <summary>
        /// Video candidates are keyed by rtpmap and matched ignoring case. PickVideoCodec tries
        /// them in the dictionary's enumeration order and reads only each value's FormatName, to
        /// detect H264. The returned format is built from the offered format, not from these
        /// values.
        /// </summary>
        private static readonly IReadOnlyDictionary<string, VideoFormat> VideoRtpCodecsPriority = new Dictionary<string, VideoFormat>(3, StringComparer.InvariantCultureIgnoreCase)
            {
                {"H264/90000", new VideoFormat(VideoCodecsEnum.H264, 99, 90000, null)},
                {"VP9/90000", new VideoFormat(VideoCodecsEnum.VP9, 100, 90000, null)},
                {"VP8/90000", new VideoFormat(VideoCodecsEnum.VP8, 100, 90000, null)}
            };

        /// <summary>
        /// Audio codec names in preference order: the first name in this list that the offer
        /// contains wins, whatever the order of formats in the offer.
        /// </summary>
        private static readonly List<string> AudioRtpCodecsPriority = new List<string> {"opus", "G722", "PCMU", "PCMA"};

        private static SDPAudioVideoMediaFormat? PickRtpEventFormat(IEnumerable<SDPAudioVideoMediaFormat> mediaFormats)
        {
            // Returns the first format whose name is telephone-event in any letter case, or null
            // when the line offers none.
            return mediaFormats.FirstOrDefault(x => x.Name().ToLower() == "telephone-event");
        }

        private static AudioFormat? PickAudioCodec(IEnumerable<SDPAudioVideoMediaFormat> mediaFormat)
        {
            // Offered formats are converted to AudioFormat and grouped by FormatName as given,
            // while lookups in the resulting dictionary ignore case.
            var sdpAudioVideoMediaFormatDictionary = mediaFormat
                                                     .Select(x => x.ToAudioFormat())
                                                     .GroupBy(x => x.FormatName)
                                                     .ToDictionary(x => x.Key, x => x.ToList(), StringComparer.InvariantCultureIgnoreCase);

            foreach (var optimalRtpCodec in AudioRtpCodecsPriority)
            {
                // Within the winning codec the lowest clock rate is taken; for example, opus
                // offered at 48000 and 16000 yields the 16000 entry.
                if (sdpAudioVideoMediaFormatDictionary.ContainsKey(optimalRtpCodec))
                    return sdpAudioVideoMediaFormatDictionary[optimalRtpCodec]
                           .OrderBy(x => x.ClockRate)
                           .First();
            }

            return null;
        }

        private static VideoFormat? PickVideoCodec(List<SDPAudioVideoMediaFormat> mediaFormat)
        {
            // Formats are bucketed by rtpmap so each priority key can be looked up directly, and
            // each bucket keeps the offer's order.
            var sdpAudioVideoMediaFormatDictionary = CreateMediaFormatsHashMap(mediaFormat);

            foreach (var (rtpmap, bestFormat) in VideoRtpCodecsPriority)
            {
                if (!sdpAudioVideoMediaFormatDictionary.TryGetValue(rtpmap, out var formats))
                    continue;

                // All H264 variants under this rtpmap are passed on, so their profile and
                // packetization parameters can decide between them.
                if (bestFormat.FormatName is "H264")
                    return SelectBestH264Level(formats.Select(x => x.ToVideoFormat()).ToList());

                // For VP9 or VP8 the variant with the lowest format ID is used as offered,
                // parameters included.
                return formats.MinBy(x => x.ID).ToVideoFormat();
            }

            return null;
        }

        private static VideoFormat SelectBestH264Level(List<VideoFormat> h264VideoFormats)
        {
            // Each variant is paired with its parsed fmtp options and profile-level-id. A variant
            // with no parameters, or with no profile-level-id, gets H264ProfileLevelId.Default.
            // The list is then ordered by level and then by profile, highest first.
            var h264VideoWithProfileLvlAndFmtp = h264VideoFormats.Select(format =>
                                                                         {
                                                                             if (string.IsNullOrEmpty(format.Parameters))
                                                                                 return new {ProfileId = H264ProfileLevelId.Default, FmtpOption = FmtpOption.Empty, Format = format};
                                                                             var fmtpOption = FmtpOption.Parse(format.Parameters);
                                                                             return new
                                                                                 {
                                                                                     ProfileId = fmtpOption.Options.TryGetValue("profile-level-id", out var profileLevelIdString)
                                                                                                     ? H264ProfileLevelId.Parse(profileLevelIdString!)
                                                                                                     : H264ProfileLevelId.Default,
                                                                                     FmtpOption = fmtpOption,
                                                                                     Format = format
                                                                                 };
                                                                         })
                                                 .OrderByDescending(x => x.ProfileId.Level)
                                                 .ThenByDescending(x => x.ProfileId.Profile)
                                                 .ToList();

            // The ranking alone decides only when no variant declares packetization-mode=0; a
            // variant with no packetization-mode key never qualifies for the first pick.
            var resultFormat = h264VideoWithProfileLvlAndFmtp.FirstOrDefault(x => x.FmtpOption.Options.TryGetValue("packetization-mode", out var mode) && mode == "0") // Поискать формат с режимом NonInteleaved режимом
                               ?? h264VideoWithProfileLvlAndFmtp.First();                                                                                             // Взять формат с максимально возможными параметрами

            // Так как профиль Baseline является более ограниченным, мы можем установить его принудительно, независмо от поддержки более высоких профилей
            // Этот профиль проще при декодировании на случай, если профиль Baseline не поддерживается клиентом 
            resultFormat.FmtpOption.Options["profile-level-id"] = "42e01f";
            // packetization-mode is changed to 0 only when the key is present; an absent key stays
            // absent rather than being added.
            if (resultFormat.FmtpOption.Options.TryGetValue("packetization-mode", out var packetizationMode) && packetizationMode != "0")
                resultFormat.FmtpOption.Options["packetization-mode"] = "0";

            // The chosen variant keeps its codec, format ID and clock rate, while its parameters
            // are rebuilt from the edited options in the "key=value; key=value" form produced by
            // FmtpOption.ToString.
            return new VideoFormat(resultFormat.Format.Codec,
                                   resultFormat.Format.FormatID,
                                   resultFormat.Format.ClockRate,
                                   resultFormat.FmtpOption.ToString());
        }
    }
}
