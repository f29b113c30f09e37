/*
 * Converts between SDP text and Jingle XML for conference signalling. InitJingleToSdp builds an
 * SDP from a Jingle element: it first merges source lists carried as JSON inside message elements
 * into the Jingle contents, which changes the XML. It then writes the session lines, the group
 * lines and one media section per content through ParseContextToSdp. FromSdpToJingle goes the
 * other way: it splits the SDP with SDPContext and appends group, content, description, source and
 * transport elements to a Jingle node the caller supplies. BuildSourcesByMedia, AddSourcesToMedia
 * and RemoveSourcesFromMedia let callers add or remove ssrc lines per media type in an existing
 * SDP. Parsing relies on prefix matching through FindLine and on fixed prefix lengths, and every
 * text split uses Environment.NewLine.
 */
using System.Text;
using System.Text.RegularExpressions;
using System.Xml.Linq;
using Newtonsoft.Json.Linq;
using TelnoVik.Talk.ConferenceTools.Extensions;
using TelnoVik.Talk.ConferenceTools.Jingle;

namespace TelnoVik.Talk.ConferenceTools.SDP;

public static class SDPConverter
{
    /// <summary>
    /// Returns the whole SDP as one string. The timestamp becomes the session id of the o= line.
    /// The out map lists, for each owner key found in the JSON of message elements, the audio and
    /// video ssrcs that were merged in.
    /// </summary>
    public static string InitJingleToSdp(XElement jingle, string timestamp, out Dictionary<string, MediaSsrc> sourcesByOwnerMap)
    {
        // This runs before the contents are serialised because it appends source and ssrc-group
        // elements to the audio and video descriptions, creating those contents if they are
        // absent. BuildContentSdp then writes those elements out as a=ssrc and a=ssrc-group lines.
        sourcesByOwnerMap = EnrichFromMessageJson(jingle);
        var sb = new StringBuilder();
        sb.Append("v=0");
        sb.Append(Environment.NewLine);
        sb.Append($"o=- {timestamp} 2 IN IP4 0.0.0.0{Environment.NewLine}");
        sb.Append("s=-");
        sb.Append(Environment.NewLine);
        sb.Append("t=0 0");
        sb.Append(Environment.NewLine);
        var groups = jingle.Elements(JingleNames.Group).ToArray();
        if (groups.Any())
        {
            foreach (var group in groups)
            {
                // Each child of a group is read through its name attribute, so every child is
                // expected to carry one. A group with no children writes no line.
                var content = group.Elements().Select(x => x.Attribute(XName.Get("name")).Value).ToArray();
                if (content.Any())
                {
                    // The semantics attribute is preferred and type is the fallback. For example,
                    // a group with semantics BUNDLE and contents audio and video gives
                    // "a=group:BUNDLE audio video".
                    var semantics = (group.Attribute(XName.Get("semantics")) ?? group.Attribute(XName.Get("type"))).Value;
                    var groupStr = $"a=group:{semantics} {string.Join(" ", content)}{Environment.NewLine}";
                    sb.Append(groupStr);
                }
            }
        }

        // Writes one media section per content element, in document order, after all group lines.
        var contentsStr = BuildContentSdp(jingle);
        sb.Append(contentsStr);

        return sb.ToString();
    }

    /// <summary>
    /// Преобразует sdp в jingle
    /// </summary>
    public static void FromSdpToJingle(string sdpStr, XElement jingleNode, string userJingleIdPrefix, bool receiveVideo, bool sendLocalTracks, string mediaSourceId = null)
    {
        // Numeric mids are translated to content names so that group members and content names
        // agree. A mid that is not in this map is kept unchanged.
        var muteContents = new Dictionary<string, string>
        {
            {"0", "audio"},
            {"1", "video"},
            {"2", "application"},
        };

        // SDPContext provides the session part (Session) and one text block per media section
        // (Media). Both are used below as search sources.
        var sdp = new SDPContext(sdpStr);

        //Groups
        var groupLines = SDPUtils.FindLines(sdp.Session, "a=group:", null);
        foreach (var groupLine in groupLines)
        {
            // parts[0] is the attribute with its semantics, such as "a=group:BUNDLE", and
            // Substring(8) removes the "a=group:" prefix. For example, "a=group:BUNDLE 0 1"
            // becomes semantics BUNDLE with contents audio and video.
            var parts = groupLine.Split(" ");
            XNamespace ns = "urn:xmpp:jingle:apps:grouping:0";
            var groupEl = new XElement(ns + "group", new XAttribute("semantics", parts[0].Substring(8)));
            jingleNode.Add(groupEl);
            for (var index = 1; index < parts.Length; index++)
            {
                var part = parts[index];
                var content = muteContents.TryGetValue(part, out var value) ? value : part;
                var contentEl = new XElement(ns + "content");
                contentEl.SetAttributeValue("name", content.Trim());
                groupEl.Add(contentEl);
            }
        }

        //Content
        foreach (var media in sdp.Media)
        {
            // The first line of each media block is its m= line, which supplies the media type,
            // port and payload list.
            var mLine = media.Split(Environment.NewLine).First();
            var rtpInfo = ParseMLine(mLine);
            var mediaType = rtpInfo.mediaType;
            var port = rtpInfo.port;
            var fmt = rtpInfo.fmt;
            // Media types not listed in SDPConstants.MediaTypes produce no content at all.
            if (SDPConstants.MediaTypes.Contains(mediaType))
            {
                //Обработка audio и video
                string ssrc = null;
                // Only the first a=ssrc line is taken. Substring(7) removes "a=ssrc:", and the
                // first token is the ssrc number, so "a=ssrc:111 cname:x" gives "111".
                var ssrcLine = FindLine(media, "a=ssrc:");
                if (sendLocalTracks && ssrcLine != null)
                {
                    ssrc = ssrcLine.Substring(7).Split(" ")[0];
                }

                XNamespace ns = "urn:xmpp:jingle:1";
                var content = new XElement(ns + "content",
                    new XAttribute(JingleNames.Creator, "responder"),
                    new XAttribute(JingleNames.Name, mediaType));
                jingleNode.Add(content);

                // The content is first named after the media type, then renamed from its mid. For
                // example, mid "1" becomes "video" and mid "data" stays "data".
                var mid = FindLine(media, "a=mid:")?.Substring(6);
                if (mid != null)
                {
                    var mui = muteContents.GetValueOrDefault(mid, mid);
                    content.SetAttributeValue(JingleNames.Name, mui);
                }

                if (mediaType == SDPConstants.MediaVideo)
                {
                    // initial-last-n is 1 when remote video should be received and 0 otherwise. It
                    // is added only to video contents.
                    var last_n = receiveVideo ? 1 : 0;
                    ns = "jitsi:colibri2";
                    var initLastN = new XElement(ns + "initial-last-n", new XAttribute(JingleNames.Value, last_n));
                    content.Add(initLastN);
                }


                // Application sections skip the description entirely and receive only a transport
                // and a direction.
                if (mediaType is SDPConstants.MediaVideo or SDPConstants.MediaAudio)
                {
                    //Создание description
                    var description = new XElement(JingleNames.Description, new XAttribute(JingleNames.Media, mediaType));
                    content.Add(description);
                    if (ssrc != null)
                    {
                        description.SetAttributeValue(JingleNames.SSRC, ssrc);
                    }

                    //rtpmap parse
                    foreach (var f in fmt)
                    {
                        var ptLine = FindLine(media, $"a=rtpmap:{f}");
                        var payloadType = new XElement(JingleNames.PayloadType);
                        var (id, name, clockrate, channels) = ParseRTPMap(ptLine);
                        payloadType.SetAttributeValue(JingleNames.ID, id);
                        payloadType.SetAttributeValue(JingleNames.Name, name);
                        payloadType.SetAttributeValue(JingleNames.ClockRate, clockrate);
                        payloadType.SetAttributeValue(JingleNames.Channels, channels);
                        description.Add(payloadType);

                        var fmtLine = FindLine(media, $"a=fmtp:{f}");
                        if (fmtLine != null)
                        {
                            // A fmtp token without "=" is stored under the empty key, so it
                            // becomes a parameter with an empty name. ParseContextToSdp writes
                            // such a value back without "name=".
                            var paramDict = ParseFmtp(fmtLine);
                            foreach (var param in paramDict)
                            {
                                ns = "urn:xmpp:jingle:apps:rtp:1";
                                var parameter = new XElement(ns + "parameter", new XAttribute(JingleNames.Name, param.Key), new XAttribute(JingleNames.Value, param.Value));
                                payloadType.Add(parameter);
                            }
                        }

                        // Adds the feedback lines specific to this payload, those starting
                        // "a=rtcp-fb:<pt>". The lines for "*" are handled once per description
                        // further down.
                        SetRtcpFbToJingle(payloadType, media, f);
                    }

                    if (ssrc != null)
                    {
                        // ssrcArray maps each ssrc number to all of its a=ssrc lines. An ssrc
                        // becomes a source element only if one of its lines has a name: attribute.
                        var ssrcArray = ParseSSRC(media);
                        foreach (var item in ssrcArray)
                        {
                            var sourceName = ParseSourceNameLine(item.Value);
                            var videoType = ParseVideoTypeLine(item.Value);
                            if (sourceName != null)
                            {
                                var source = new XElement(JingleNames.Source,
                                    new XAttribute(JingleNames.SSRC, item.Key),
                                    new XAttribute("name", sourceName));
                                if (videoType != null)
                                {
                                    source.SetAttributeValue("videoType", videoType);
                                }

                                description.Add(source);

                                // The msid value is passed through FilterSpecialChars before it is
                                // stored as the ssma parameter.
                                var msid = ParseMSIDAttribute(item.Value);
                                if (msid != null)
                                {
                                    ns = "urn:xmpp:jingle:apps:rtp:ssma:0";
                                    var parameter = new XElement(ns + "parameter", new XAttribute("name", "msid"), new XAttribute("value", msid));
                                    source.Add(parameter);
                                }
                            }
                        }

                        var ssrcGroupLines = SDPUtils.FindLines(media, "a=ssrc-group:", null);
                        foreach (var ssrcGroupLine in ssrcGroupLines)
                        {
                            // For example, in "a=ssrc-group:FID 111 222" the text before the first
                            // space is "a=ssrc-group:FID", and Substring(13) leaves "FID".
                            // Substring(14 + 3) then skips the prefix, the semantics and the
                            // space, which leaves "111 222".
                            var idxS = ssrcGroupLine.IndexOf(" ");
                            var semantics = ssrcGroupLine.Substring(0, idxS).Substring(13);
                            var ssrcs = ssrcGroupLine.Substring(14 + semantics.Length).Split(" ");
                            if (ssrcs.Any())
                            {
                                var ssrcGroup = new XElement(JingleNames.SsrcGroup, new XAttribute(JingleNames.Semantics, semantics));
                                description.Add(ssrcGroup);
                                foreach (var groupSsrc in ssrcs)
                                {
                                    var groupSource = new XElement(JingleNames.Source, new XAttribute(JingleNames.SSRC, groupSsrc));
                                    ssrcGroup.Add(groupSource);
                                }
                            }
                        }
                    }

                    var rtcpMuxTag = FindLine(media, "a=rtcp-mux");
                    // FindLine returns the trimmed line, so Any() only confirms that the string is
                    // non-empty.
                    if (rtcpMuxTag != null && rtcpMuxTag.Any())
                    {
                        description.Add(new XElement(JingleNames.RtcpMux));
                    }

                    SetRtcpFbToJingle(description, media, "*");

                    // The session text is passed as well, so extmap lines declared at session
                    // level can also be picked up.
                    var extmaps = SDPUtils.FindLines(media, "a=extmap:", sdp.Session);
                    foreach (var extmap in extmaps)
                    {
                        var (id, direction, uri, _) = ParseExtmap(extmap);

                        var rtpHdrExt = new XElement(JingleNames.RtpHdrext,
                            new XAttribute(JingleNames.URI, uri),
                            new XAttribute(JingleNames.ID, id));

                        description.Add(rtpHdrExt);

                        // Only a direction written as "id/direction" sets senders, and each such
                        // extmap overwrites the previous value, so the last one wins. A plain "id
                        // uri" line yields "both" from ParseExtmap, which this switch maps to
                        // null.
                        var sender = direction switch
                        {
                            "sendonly" => "responder",
                            "recvonly" => "initiator",
                            "sendrecv" => "both",
                            "inactive" => "none",
                            _ => null
                        };
                        if (sender != null)
                        {
                            description.SetAttributeValue(JingleNames.Senders, sender);
                        }
                    }

                    var extmapAllowMixed = FindLine(media, "a=extmap-allow-mixed", sdp.Session);
                    if (extmapAllowMixed != null)
                    {
                        ns = "urn:xmpp:jingle:apps:rtp:rtp-hdrext:0";
                        var extmapAllowMixedEl = new XElement(ns + "extmap-allow-mixed");
                        description.Add(extmapAllowMixedEl);
                    }

                    //SDP staff
                    var sourceEl = description.Elements().FirstOrDefault(x => x.Name.LocalName == "source");
                    if (sourceEl == null && ssrc != null)
                    {
                        var prefix = mediaType.Substring(0, 1);
                        var assrc = new XElement(JingleNames.Source, new XAttribute("name", $"{userJingleIdPrefix}-{prefix}0"), new XAttribute(JingleNames.SSRC, ssrc));
                        if (mediaType == SDPConstants.MediaVideo)
                        {
                            assrc.SetAttributeValue("videoType", "camera");
                        }

                        description.Add(assrc);

                        var medid = mediaSourceId ?? Guid.NewGuid().ToString();
                        ns = "urn:xmpp:jingle:apps:rtp:ssma:0";
                        var param = new XElement(ns + "parameter", new XAttribute(JingleNames.Name, "msid"), new XAttribute(JingleNames.Value, $"{userJingleIdPrefix}-{mediaType}-0-1 {medid}-1"));
                        assrc.Add(param);
                    }
                }

                // Every accepted media block gets a transport, including application blocks that
                // have no description.
                SetTransportToJingle(content, media, sdp.Session);

                //Включаем отправку аудио и видео
                if (FindLine(media, "a=sendrecv") != null)
                {
                    content.SetAttributeValue(JingleNames.Senders, JingleNames.Both);
                }
                else if (FindLine(media, "a=sendonly") != null)
                {
                    content.SetAttributeValue(JingleNames.Senders, JingleNames.Initiator);
                }
                else if (FindLine(media, "a=recvonly") != null)
                {
                    content.SetAttributeValue(JingleNames.Senders, JingleNames.Responder);
                }
                else if (FindLine(media, "a=inactive") != null)
                {
                    content.SetAttributeValue(JingleNames.Senders, JingleNames.None);
                }

                //Если прислали медиа блок отключаем его
                if (port == "0")
                {
                    if (FindLine(media, "a=bundle-only", sdp.Session) == null)
                    {
                        content.SetAttributeValue(JingleNames.Senders, JingleNames.Rejected);
                    }
                }
            }
        }
    }


    /// <summary>
    /// Собирает ssrc линии и группы из jingle по типу медиа
    /// </summary>
    public static Dictionary<string, SdpSourcesInfo> BuildSourcesByMedia(XElement jingle)
    {
        EnrichFromMessageJson(jingle);
        var result = new Dictionary<string, SdpSourcesInfo>();
        var contents = jingle.Elements(JingleNames.Content).ToArray();
        foreach (var content in contents)
        {
            var sourcesInfo = new SdpSourcesInfo();
            var description = content.Element(JingleNames.Description);
            var media = description.Attribute(JingleNames.Media).Value;
            var audioSource = BuildSsrcSourcesSdp(description);
            sourcesInfo.SsrcLines = audioSource.Lines;
            var ssrcGroup = BuildSsrcGroupsSdp(description);
            sourcesInfo.SsrcGroups = ssrcGroup.Groups;
            result[media] = sourcesInfo;
        }

        return result;
    }

    /// <summary>
    /// For each media key, the ssrc-group lines are added before the ssrc lines through
    /// SDPContext.AddLinesToMedia. The updated SDP text is then returned from Raw.
    /// </summary>
    public static string AddSourcesToMedia(string sdp, Dictionary<string, SdpSourcesInfo> sourcesMap)
    {
        var sdpContext = new SDPContext(sdp);
        foreach (var keyValue in sourcesMap)
        {
            foreach (var ssrcGroup in keyValue.Value.SsrcGroups)
            {
                sdpContext.AddLinesToMedia(keyValue.Key, ssrcGroup.RawSdpSsrcGroup + Environment.NewLine);
            }

            foreach (var ssrcLine in keyValue.Value.SsrcLines)
            {
                sdpContext.AddLinesToMedia(keyValue.Key, ssrcLine.RawSdpLine + Environment.NewLine);
            }
        }

        return sdpContext.Raw;
    }

    /// <summary>
    /// A media type whose ssrc array is empty is left untouched. A MediaSsrc of the kind returned
    /// through the out map of InitJingleToSdp fits here.
    /// </summary>
    public static string RemoveSourcesFromMedia(string sdp, MediaSsrc mediaSsrc)
    {
        var sdpContext = new SDPContext(sdp);
        if (mediaSsrc.AudioSsrcs.Any())
        {
            sdpContext.RemoveLinesToMedia(SDPConstants.MediaAudio, mediaSsrc.AudioSsrcs);
        }

        if (mediaSsrc.VideoSsrcs.Any())
        {
            sdpContext.RemoveLinesToMedia(SDPConstants.MediaVideo, mediaSsrc.VideoSsrcs);
        }

        return sdpContext.Raw;
    }

    //Собирает SDP из jingle описания
    private static string BuildContentSdp(XElement jingle)
    {
        // A content without a description makes ParseContextToSdp throw, which stops the whole
        // conversion.
        var sb = new StringBuilder();
        var contents = jingle.Elements(JingleNames.Content).ToArray();
        foreach (var content in contents)
        {
            var contentStr = ParseContextToSdp(content);
            sb.Append(contentStr);
        }

        return sb.ToString();
    }


    //Собирает ssrc описания из сообщения colibri2 event
    //Описание сконвертировано внутри компонента
    public static Dictionary<string, MediaSsrc> EnrichFromMessageJson(XElement jingle)
    {
        // When an owner appears in several messages, its ssrc arrays are concatenated and
        // de-duplicated with Distinct. The MediaSsrc object already in the map is changed in
        // place.
        var sourcesByOwnerMap = new Dictionary<string, MediaSsrc>();
        var messages = jingle.Elements(JingleNames.Message).ToArray();
        foreach (var message in messages)
        {
            var sourcesByOwner = ExpandSourcesFromJson(jingle, message);
            foreach (var (ownerJid, mediaSsrc) in sourcesByOwner)
            {
                if (sourcesByOwnerMap.TryGetValue(ownerJid, out var knownMediaSsrc))
                {
                    knownMediaSsrc.AudioSsrcs = knownMediaSsrc.AudioSsrcs.Concat(mediaSsrc.AudioSsrcs).Distinct().ToArray();
                    knownMediaSsrc.VideoSsrcs = knownMediaSsrc.VideoSsrcs.Concat(mediaSsrc.VideoSsrcs).Distinct().ToArray();
                }
                else
                {
                    sourcesByOwnerMap[ownerJid] = mediaSsrc;
                }
            }
        }

        return sourcesByOwnerMap;
    }

    /// <summary>
    /// messageJson.sources is read as an object keyed by endpoint. Each value is an array with up
    /// to four entries. Entries 0 and 2 hold source objects, and entries 1 and 3 hold group arrays.
    /// Entries 0 and 1 go into the video description, and entries 2 and 3 go into the audio
    /// description.
    /// </summary>
    private static Dictionary<string, MediaSsrc> ExpandSourcesFromJson(XElement jingleXElement, XElement message)
    {
        var sourcesByOwnerMap = new Dictionary<string, MediaSsrc>();
        // The text content of the message element must be a JSON object, because JObject.Parse
        // throws on anything else.
        dynamic messageJson = JObject.Parse(message.Value);
        var sources = messageJson.sources;
        if (sources == null)
        {
            return sourcesByOwnerMap;
        }

        // Both descriptions are fetched or created as soon as sources exist, even if no endpoint
        // adds anything to them.
        var audioDescriptionEl = GetOrCreateDescription(jingleXElement, SDPConstants.MediaAudio);
        var videoDescriptionEl = GetOrCreateDescription(jingleXElement, SDPConstants.MediaVideo);
        foreach (JProperty endpoint in messageJson.sources)
        {
            var audioSources = new List<string>();
            var videoSources = new List<string>();
            var sourceInfo = endpoint.Value;
            // Positions missing from the endpoint array read as null and are skipped, so an array
            // with only one entry adds only the sources at index 0.
            var audioSourcesToken = sourceInfo.Count() > 0 ? sourceInfo[0] : null;
            var newVideoSources = sourceInfo.Count() > 1 ? sourceInfo[1] : null;
            var audioSourceGroupToken = sourceInfo.Count() > 2 ? sourceInfo[2] : null;
            var videoSourceGroupToken = sourceInfo.Count() > 3 ? sourceInfo[3] : null;
            if (audioSourcesToken != null && audioSourcesToken.Count() > 0)
            {
                foreach (var source in audioSourcesToken)
                {
                    videoDescriptionEl.Add(CreateSourceElement(source));
                    // The ssrcs of the index-0 sources are recorded as VideoSsrcs, matching the
                    // description they were added to.
                    videoSources.Add(source["s"].ToString());
                }
            }

            if (newVideoSources != null && newVideoSources.Count() > 0)
            {
                foreach (var videoSourceGroup in newVideoSources)
                {
                    videoDescriptionEl.Add(CreateSsrcGroupElement(videoSourceGroup));
                }
            }

            if (audioSourceGroupToken != null && audioSourceGroupToken.Count() > 0)
            {
                foreach (var source in audioSourceGroupToken)
                {
                    audioDescriptionEl.Add(CreateSourceElement(source));
                    // The ssrcs of the index-2 sources are recorded as AudioSsrcs.
                    audioSources.Add(source["s"].ToString());
                }
            }

            if (videoSourceGroupToken != null && videoSourceGroupToken.Count() > 0)
            {
                foreach (var videoSourceGroup in videoSourceGroupToken)
                {
                    audioDescriptionEl.Add(CreateSsrcGroupElement(videoSourceGroup));
                }
            }

            // A single message keeps one MediaSsrc per endpoint name. Merging across messages
            // happens in EnrichFromMessageJson.
            sourcesByOwnerMap[endpoint.Name] = new MediaSsrc
            {
                AudioSsrcs = audioSources.ToArray(),
                VideoSsrcs = videoSources.ToArray()
            };
        }

        return sourcesByOwnerMap;
    }

    /// <summary>
    /// A group array such as ["f", 111, 222] becomes an ssrc-group with semantics FID and two
    /// source children. The code is mapped through GetSemantics, and an unknown code gives null,
    /// which leaves the attribute unset.
    /// </summary>
    private static XElement CreateSsrcGroupElement(JToken videoSsrcGroup)
    {
        XNamespace jitsiNamespace = "urn:xmpp:jingle:apps:rtp:ssma:0"; // Указываем пространство имен
        var ssrcGroupEl = new XElement(jitsiNamespace + "ssrc-group");
        var semantics = GetSemantics(videoSsrcGroup[0]?.ToString());
        ssrcGroupEl.SetAttributeValue(JingleNames.Semantics, semantics);
        for (var i = 1; i < videoSsrcGroup.Count(); i++)
        {
            var source = new XElement(jitsiNamespace + "source");
            source.SetAttributeValue(JingleNames.SSRC, videoSsrcGroup[i].ToString());
            ssrcGroupEl.Add(source);
        }

        return ssrcGroupEl;
    }

    private static string GetSemantics(string str)
    {
        return str switch
        {
            "f" => "FID",
            "s" => "SIM",
            _ => null
        };
    }

    /// <summary>
    /// "s" supplies the ssrc and is required. "n" (name) and "m" (msid parameter) are optional and
    /// added only when present.
    /// </summary>
    private static XElement CreateSourceElement(JToken videoSource)
    {
        XNamespace jitsiNamespace = "urn:xmpp:jingle:apps:rtp:ssma:0"; // Указываем пространство имен
        var source = new XElement(jitsiNamespace + "source");
        var name = videoSource["n"]?.ToString();
        var ssrc = videoSource["s"].ToString();
        var msid = videoSource["m"]?.ToString();
        source.SetAttributeValue(JingleNames.SSRC, ssrc);
        if (name != null)
        {
            source.SetAttributeValue("name", name);
        }

        if (msid != null)
        {
            var msidParameter = new XElement(jitsiNamespace + "parameter");
            msidParameter.SetAttributeValue(JingleNames.Name, "msid");
            msidParameter.SetAttributeValue(JingleNames.Value, msid);
            source.Add(msidParameter);
        }

        return source;
    }

    private static XElement GetOrCreateDescription(XElement jingleXElement, string mediaType)
    {
        // A content is matched by its local name and by a name attribute equal to the media type.
        // A content named by a numeric mid therefore does not match, and a new one is appended.
        var contentEl = jingleXElement.Elements().FirstOrDefault(x => x.Name.LocalName == "content" && x.Attribute("name").Value == mediaType);
        if (contentEl == null)
        {
            contentEl = new XElement(JingleNames.Content, new XAttribute("name", mediaType));
            jingleXElement.Add(contentEl);
        }

        var descriptEl = contentEl.Elements().FirstOrDefault(x => x.Name.LocalName == "description");
        if (descriptEl == null)
        {
            descriptEl = new XElement(JingleNames.Description, new XAttribute("media", mediaType));
            contentEl.Add(descriptEl);
        }

        return descriptEl;
    }

    /// <summary>
    /// Парсит медиа блок
    /// </summary>
    /// <exception cref="ArgumentNullException"></exception>

    private static string ParseContextToSdp(XElement content)
    {
        // The section is written in this order: m=, c=, rtcp, ICE, fingerprint and setup,
        // candidates, direction, mid, rtcp-mux, rtpmap, fmtp and feedback, "*" feedback, extmap,
        // extmap-allow-mixed, ssrc-group, and ssrc. Port 9 is the default and becomes 0 when the
        // content is rejected.
        var sdp = new StringBuilder();
        var descriptEl = content.Element(JingleNames.Description);
        // A missing transport is replaced by an empty element, so the later lookups find nothing
        // instead of failing on null.
        var transportEl = content.Element(JingleNames.Transport) ?? new XElement(JingleNames.Transport);
        var sctpEl = transportEl.Element(JingleNames.SctpMap);
        if (descriptEl == null)
        {
            throw new ArgumentNullException("Не задан description");
        }

        var mediaType = descriptEl.Attribute(JingleNames.Media).Value;
        var port = 9;
        var protoVer = "";
        var fmt = "";
        if (content.Attribute(JingleNames.Senders)?.Value == JingleNames.Rejected)
        {
            port = 0;
        }


        // The protocol is UDP/DTLS/SCTP only when fingerprints and an sctpmap are both present.
        // Every other case gives UDP/TLS/RTP/SAVPF.
        var fingerprintEls = transportEl.Elements(JingleNames.Fingerprint).ToArray();
        if (fingerprintEls.Any())
        {
            if (sctpEl != null)
            {
                protoVer = "UDP/DTLS/SCTP";
            }
            else
            {
                protoVer = "UDP/TLS/RTP/SAVPF";
            }
        }

        else
        {
            protoVer = "UDP/TLS/RTP/SAVPF";
        }

        if (sctpEl != null)
        {
            var sctpPort = sctpEl.Attribute(JingleNames.Number).Value;
            // The data-channel m= line always writes UDP/DTLS/SCTP with the sctpmap number as its
            // sctp-port. The max-message-size value is a fixed literal.
            sdp.Append($"m=application {port} UDP/DTLS/SCTP webrtc-datachannel{Environment.NewLine}");
            sdp.Append($"a=sctp-port:{sctpPort}{Environment.NewLine}");
            sdp.Append("a=max-message-size:262144");
            sdp.Append(Environment.NewLine);
        }
        else
        {
            // The payload list follows the order of the payload-type elements. For example, ids
            // 111 and 103 on audio give "m=audio 9 UDP/TLS/RTP/SAVPF 111 103".
            var ids = descriptEl.Elements(JingleNames.PayloadType).Select(x => x.Attribute(JingleNames.ID).Value);
            fmt = string.Join(" ", ids);
            sdp.Append($"m={mediaType} {port} {protoVer} {fmt}{Environment.NewLine}");
        }

        sdp.Append("c=IN IP4 0.0.0.0");
        sdp.Append(Environment.NewLine);
        if (sctpEl == null)
        {
            // The a=rtcp line is written only for RTP sections and never for data channels.
            sdp.Append("a=rtcp:1 IN IP4 0.0.0.0");
            sdp.Append(Environment.NewLine);
        }

        var iceUfrag = transportEl.Attribute("ufrag")?.Value;
        var icePwd = transportEl.Attribute("pwd")?.Value;
        if (iceUfrag != null)
        {
            sdp.Append($"a=ice-ufrag:{iceUfrag}{Environment.NewLine}");
        }

        if (icePwd != null)
        {
            sdp.Append($"a=ice-pwd:{icePwd}{Environment.NewLine}");
        }

        // Each fingerprint line is followed by its own a=setup line when that fingerprint carries
        // a setup attribute.
        foreach (var fingerprintEl in fingerprintEls)
        {
            var hash = fingerprintEl.Attribute(JingleNames.Hash).Value;
            sdp.Append($"a=fingerprint:{hash}");
            sdp.Append($" {fingerprintEl.Value}");
            sdp.Append(Environment.NewLine);
            var setup = fingerprintEl.Attribute(JingleNames.Setup)?.Value;
            if (setup != null)
            {
                sdp.Append($"a=setup:{setup}{Environment.NewLine}");
            }
        }

        var candidatesEl = transportEl.Elements(JingleNames.Candidate).ToArray();
        // With foundation 1, component 1, udp, priority 100, an ip, port 9 and type host, the line
        // reads "a=candidate:1 1 udp 100 <ip> 9 typ host generation 0". All of these attributes
        // must be present.
        foreach (var candidateEl in candidatesEl)
        {
            var candidateLineBuilder = new StringBuilder("a=candidate:");
            candidateLineBuilder.Append(candidateEl.Attribute(JingleNames.Foundation).Value);
            candidateLineBuilder.Append(" ");
            candidateLineBuilder.Append(candidateEl.Attribute(JingleNames.Component).Value);
            candidateLineBuilder.Append(" ");
            var protocol = candidateEl.Attribute(JingleNames.Protocol).Value;
            var type = candidateEl.Attribute(JingleNames.Type).Value;

            candidateLineBuilder.Append(protocol);
            candidateLineBuilder.Append(" ");
            candidateLineBuilder.Append(candidateEl.Attribute(JingleNames.Priority).Value);
            candidateLineBuilder.Append(" ");
            candidateLineBuilder.Append(candidateEl.Attribute("ip").Value);
            candidateLineBuilder.Append(" ");
            candidateLineBuilder.Append(candidateEl.Attribute(JingleNames.Port).Value);
            candidateLineBuilder.Append(" ");
            candidateLineBuilder.Append("typ");
            candidateLineBuilder.Append($" {type}");
            candidateLineBuilder.Append(" ");
            // raddr and rport are written only for srflx, prflx and relay candidates, and only
            // when both rel-addr and rel-port exist.
            if (type == "srflx" || type == "prflx" || type == "relay")
            {
                var relAddr = candidateEl.Attribute("rel-addr")?.Value;
                var relPort = candidateEl.Attribute("rel-port")?.Value;
                if (relAddr != null && relPort != null)
                {
                    candidateLineBuilder.Append("raddr");
                    candidateLineBuilder.Append(" ");
                    candidateLineBuilder.Append(relAddr);
                    candidateLineBuilder.Append(" ");
                    candidateLineBuilder.Append("rport");
                    candidateLineBuilder.Append(" ");
                    candidateLineBuilder.Append(relPort);
                    candidateLineBuilder.Append(" ");
                }
            }

            // tcp candidates must carry a tcptype attribute, whatever the case of the protocol
            // value.
            if (protocol.ToLower() == "tcp")
            {
                candidateLineBuilder.Append("tcptype");
                candidateLineBuilder.Append(" ");
                candidateLineBuilder.Append(candidateEl.Attribute(JingleNames.TcpType).Value);
                candidateLineBuilder.Append(" ");
            }

            candidateLineBuilder.Append("generation");
            candidateLineBuilder.Append(" ");
            // generation is written as 0 when the attribute is absent.
            candidateLineBuilder.Append(candidateEl.Attribute(JingleNames.Generation)?.Value ?? "0");
            sdp.Append(candidateLineBuilder.ToString());
            sdp.Append(Environment.NewLine);
        }

        //SEND recv
        var senders = content.Attribute(JingleNames.Senders)?.Value;
        // A missing senders value, or one such as rejected, writes no direction line.
        switch (senders)
        {
            case JingleNames.Initiator:
                sdp.Append("a=sendonly");
                sdp.Append(Environment.NewLine);
                break;
            case JingleNames.Responder:
                sdp.Append("a=recvonly");
                sdp.Append(Environment.NewLine);
                break;
            case JingleNames.None:
                sdp.Append("a=inactive");
                sdp.Append(Environment.NewLine);
                break;
            case JingleNames.Both:
                sdp.Append("a=sendrecv");
                sdp.Append(Environment.NewLine);
                break;
        }

        var mid = content.Attribute(JingleNames.Name)?.Value;
        // The mid is the content name, so it lines up with the names used in a=group lines. A
        // content without a name gives an empty a=mid:.
        sdp.Append($"a=mid:{mid}{Environment.NewLine}");

        if (descriptEl.Element(JingleNames.RtcpMux) != null)
        {
            sdp.Append("a=rtcp-mux");
            sdp.Append(Environment.NewLine);
        }

        var ptEls = descriptEl.Elements(JingleNames.PayloadType).ToArray();
        foreach (var ptEl in ptEls)
        {
            var ptId = ptEl.Attribute(JingleNames.ID).Value;
            var ptName = ptEl.Attribute(JingleNames.Name).Value;
            var ptClockRate = ptEl.Attribute(JingleNames.ClockRate).Value;
            var rtpmpLine = $"a=rtpmap:{ptId} {ptName}/{ptClockRate}";
            var ptChannels = ptEl.Attribute(JingleNames.Channels)?.Value;
            // The channel count is appended only when it differs from 1. For example, id 111, name
            // x, clock 48000 and 2 channels gives "a=rtpmap:111 x/48000/2".
            if (ptChannels != null && ptChannels != "1")
            {
                rtpmpLine = $"{rtpmpLine}/{ptChannels}";
            }

            sdp.Append($"{rtpmpLine}{Environment.NewLine}");
            // Parameters are joined with ";" as name=value, and a parameter with an empty name
            // contributes only its value. For example, apt=96 and rtx-time=2000 give "a=fmtp:97
            // apt=96;rtx-time=2000".
            var ptParameters = ptEl.Elements().Where(x => x.Name.LocalName == "parameter");
            if (ptParameters.Any())
            {
                sdp.Append($"a=fmtp:{ptId} ");
                var pp = new List<string>();
                foreach (var param in ptParameters)
                {
                    var pname = param.Attribute(JingleNames.Name)?.Value;
                    var pvalue = param.Attribute(JingleNames.Value).Value;
                    var pnameString = !string.IsNullOrEmpty(pname) ? pname + "=" : "";
                    pp.Add(pnameString + pvalue);
                }

                sdp.Append(string.Join(";", pp));

                sdp.Append(Environment.NewLine);
            }

            var fbFb = FbFromJingle(ptEl, ptId);
            sdp.Append(fbFb);
        }

        // Feedback attached to the description itself is written with "*" as its payload id.
        var fbStr = FbFromJingle(descriptEl, "*");
        sdp.Append(fbStr);
        var extmapTags = descriptEl.Elements(JingleNames.RtpHdrext).ToArray();
        foreach (var extmapEl in extmapTags)
        {
            var extId = extmapEl.Attribute(JingleNames.ID).Value;
            var uri = extmapEl.Attribute(JingleNames.URI).Value;
            // Extmap lines are written without a direction, even when FromSdpToJingle derived
            // senders from one.
            sdp.Append($"a=extmap:{extId} {uri}{Environment.NewLine}");
        }


        // Only elements that carry an explicit xmlns attribute with this value are recognised.
        var extmapAllowMixedEls = descriptEl.Elements().Where(x => x.Name.LocalName == "extmap-allow-mixed" && x.Attribute("xmlns")?.Value == "urn:xmpp:jingle:apps:rtp:rtp-hdrext:0").ToArray();
        if (extmapAllowMixedEls.Any())
        {
            sdp.Append("a=extmap-allow-mixed");
            sdp.Append(Environment.NewLine);
        }


        // ssrc-group lines are written before the ssrc lines they refer to.
        var ssrcGroup = BuildSsrcGroupsSdp(descriptEl);
        sdp.Append(ssrcGroup.RawSdp);

        var audioSource = BuildSsrcSourcesSdp(descriptEl);
        sdp.Append(audioSource.RawSdp);


        return sdp.ToString();
    }

    /// <summary>
    /// Each source element gives one SsrcLine, whose RawSdpLine holds one a=ssrc line per
    /// parameter. For example, source 111 with msid "s1 t1" gives "a=ssrc:111 msid:s1 t1". A source
    /// that has a parameter value containing "mixedmslabel" goes into videoLines, and that list is
    /// placed first in the result.
    /// </summary>
    private static SdpSources BuildSsrcSourcesSdp(XElement description)
    {
        var audioLines = new List<SsrcLine>();
        var videoLines = new List<SsrcLine>();
        var sourceEls = description.Elements(JingleNames.Source).ToArray();
        foreach (var sourceEl in sourceEls)
        {
            var ssrc = sourceEl.Attribute(JingleNames.SSRC).Value;
            var isAudio = true;

            var sourceString = new StringBuilder();
            var ssrcLine = new SsrcLine();
            ssrcLine.Ssrc = ssrc;
            var parameters = sourceEl.Elements().Where(x => x.Name.LocalName == "parameter").ToArray();
            foreach (var parameter in parameters)
            {
                var pname = parameter.Attribute(JingleNames.Name).Value;
                // A parameter without a value is skipped. An empty value writes the name with no
                // colon, as in "a=ssrc:111 cname".
                var pvalue = FilterSpecialChars(parameter.Attribute(JingleNames.Value)?.Value);
                if (pvalue == null)
                {
                    continue;
                }

                if (pname == "msid")
                {
                    // Msid keeps only the first space-separated token of the filtered value.
                    ssrcLine.Msid = pvalue.Split(" ").FirstOrDefault();
                }

                sourceString.Append($"a=ssrc:{ssrc} {pname}");
                if (!string.IsNullOrEmpty(pvalue))
                {
                    sourceString.Append($":{pvalue}");
                }

                sourceString.Append(Environment.NewLine);
                if (pvalue?.Contains("mixedmslabel") == true)
                {
                    isAudio = false;
                }
            }

            ssrcLine.RawSdpLine = sourceString.ToString();
            // A source with no parameters still produces an SsrcLine, with an empty RawSdpLine.
            if (isAudio)
            {
                audioLines.Add(ssrcLine);
            }
            else
            {
                videoLines.Add(ssrcLine);
            }
        }

        return new SdpSources
        {
            Lines = videoLines.Concat(audioLines).ToList()
        };
    }

    /// <summary>
    /// A group whose source list is empty is dropped and produces neither a line nor an SsrcGroup
    /// entry.
    /// </summary>
    private static SdpGroups BuildSsrcGroupsSdp(XElement description)
    {
        var ssrcGroups = new List<SsrcGroup>();
        var ssrcGroupEls = description.Elements(JingleNames.SsrcGroup).ToArray();
        foreach (var ssrcGroupEl in ssrcGroupEls)
        {
            var semantics = ssrcGroupEl.Attribute(JingleNames.Semantics).Value;
            var ssrcGroup = new SsrcGroup();
            ssrcGroup.Semantic = semantics;
            ssrcGroup.Ssrc = Array.Empty<string>();
            var videoSsrcs = ssrcGroupEl.Elements().Where(x => x.Name.LocalName == "source").Select(x => x.Attribute(JingleNames.SSRC).Value).ToArray();
            ssrcGroup.Ssrc = videoSsrcs;
            if (videoSsrcs.Any())
            {
                var ssrcStr = string.Join(" ", videoSsrcs);
                var ssrcGroupStr = $"a=ssrc-group:{semantics} {ssrcStr}{Environment.NewLine}";
                ssrcGroup.RawSdpSsrcGroup = ssrcGroupStr;

                ssrcGroups.Add(ssrcGroup);
            }
        }

        return new SdpGroups
        {
            Groups = ssrcGroups
        };
    }


    /// <summary>
    /// Null is passed through unchanged. Otherwise every backslash, slash, brace, comma and plus is
    /// removed, so "a+b/c" becomes "abc".
    /// </summary>
    private static string FilterSpecialChars(string text)
    {
        if (text == null)
        {
            return text;
        }

        return Regex.Replace(text, "[\\\\/{,}+]", "");
    }

    /// <summary>
    /// trr-int is always written with "*" whatever the payloadId, and a missing value is written as
    /// 0. Both kinds of element are matched only through an explicit xmlns attribute.
    /// </summary>
    private static string FbFromJingle(XElement payload, string payloadId)
    {
        var sb = new StringBuilder();
        var trr_int_el = payload.Elements().FirstOrDefault(x => x.Name.LocalName == "rtcp-fb-trr-int" && x.Attribute("xmlns")?.Value == "urn:xmpp:jingle:apps:rtp:rtcp-fb:0");
        if (trr_int_el != null)
        {
            sb.Append("a=rtcp-fb:* trr-int ");
            var trr_int_val = trr_int_el.Attribute(JingleNames.Value)?.Value;
            sb.Append(trr_int_val ?? "0");
            sb.Append(Environment.NewLine);
        }

        var fbEls = payload.Elements().Where(x => x.Name.LocalName == "rtcp-fb" && x.Attribute("xmlns")?.Value == "urn:xmpp:jingle:apps:rtp:rtcp-fb:0").ToArray();
        foreach (var fbEl in fbEls)
        {
            var fbtype = fbEl.Attribute(JingleNames.Type).Value;
            var fbsubtype = fbEl.Attribute(JingleNames.Subtype)?.Value;
            sb.Append($"a=rtcp-fb:{payloadId} {fbtype}");
            if (fbsubtype != null)
            {
                sb.Append($" {fbsubtype}");
            }

            sb.Append(Environment.NewLine);
        }

        return sb.ToString();
    }

    //Добавление Transport блока
    private static void SetTransportToJingle(XElement contentNode, string media, string session)
    {
        var transportEl = new XElement(JingleNames.Transport);
        contentNode.Add(transportEl);
        var sctpPort = FindLine(media, "a=sctp-port:", session);
        var sctpMap = FindLine(media, "a=sctpmap:", session);
        // a=sctp-port takes precedence over a=sctpmap. When it is used, the protocol is fixed to
        // webrtc-datachannel and streams to 0.
        if (sctpPort != null)
        {
            var sctpPortValue = ParseSCTPPort(sctpPort);

            var sctpEl = new XElement(JingleNames.SctpMap
                , new XAttribute(JingleNames.Number, sctpPortValue)
                , new XAttribute(JingleNames.Protocol, "webrtc-datachannel")
                , new XAttribute(JingleNames.Streams, 0)
            );
            transportEl.Add(sctpEl);
        }
        else if (sctpMap != null)
        {
            // An sctpmap line without a stream count gives streams "0".
            var (sctpMapNumber, sctpMapProtocol, streams) = ParseSCTPMap(sctpMap);
            var sctpEl = new XElement(JingleNames.SctpMap
                , new XAttribute(JingleNames.Number, sctpMapNumber)
                , new XAttribute(JingleNames.Protocol, sctpMapProtocol)
                , new XAttribute(JingleNames.Streams, streams ?? "0")
            );

            transportEl.Add(sctpEl);
        }

        var fingerprintTags = SDPUtils.FindLines(media, "a=fingerprint:", session);
        foreach (var fingerprintTag in fingerprintTags)
        {
            var (hash, fingerprint) = ParseFingerprint(fingerprintTag);
            var fingerprintEl = new XElement(JingleNames.Fingerprint, new XAttribute(JingleNames.Hash, hash));
            fingerprintEl.SetValue(fingerprint);
            transportEl.Add(fingerprintEl);
            // Every fingerprint receives the setup role from the first a=setup line found in the
            // media block or the session.
            var setupTag = FindLine(media, "a=setup:", session);
            if (setupTag != null)
            {
                // Substring(8) removes "a=setup:", leaving the role, such as "actpass".
                var setup = setupTag.Substring(8);
                fingerprintEl.SetAttributeValue(JingleNames.Setup, setup);
            }
        }

        var (ufrag, pwd) = GetIceParams(media, session);
        // ICE credentials and candidates are added only when both ufrag and pwd were found.
        if (ufrag != null && pwd != null)
        {
            transportEl.SetAttributeValue("ufrag", ufrag);
            transportEl.SetAttributeValue("pwd", pwd);
            foreach (var candidate in SDPUtils.FindLines(media, "a=candidate:", session))
            {
                // CandidateToJingle returns null for lines it cannot parse, and XElement.Add
                // ignores null content.
                var candidateEl = CandidateToJingle(candidate);
                transportEl.Add(candidateEl);
            }
        }
    }

    //Парсит кандидат в JingleNames.Candidate
    private static XElement CandidateToJingle(string line)
    {
        var candidateEl = new XElement(JingleNames.Candidate);
        // Both "candidate:..." and "a=candidate:..." forms are accepted. The first is normalised
        // by adding the "a=" prefix.
        if (line.IndexOf("candidate:") == 0)
        {
            line = "a=" + line;
        }
        else if (line.Substring(0, 12) != "a=candidate:")
        {
            return null;
        }

        if (line.Substring(line.Length - 2) == Environment.NewLine)
        {
            line = line.Substring(0, line.Length - 2);
        }

        // The expected layout is: foundation with its prefix, component, protocol, priority, ip,
        // port, "typ", type, and then key/value pairs. For example, "a=candidate:1 1 UDP 100 <ip>
        // 9 typ srflx raddr <ip> rport 9" gives foundation 1, protocol udp, type srflx, and
        // rel-addr and rel-port.
        var parts = line.Split(" ");
        if (parts[6] != "typ")
        {
            return null;
        }

        candidateEl.SetAttributeValue(JingleNames.Foundation, parts[0].Substring(12));
        candidateEl.SetAttributeValue(JingleNames.Component, parts[1]);
        candidateEl.SetAttributeValue(JingleNames.Protocol, parts[2].ToLower());
        candidateEl.SetAttributeValue(JingleNames.Priority, parts[3]);
        candidateEl.SetAttributeValue("ip", parts[4]);
        candidateEl.SetAttributeValue(JingleNames.Port, parts[5]);
        candidateEl.SetAttributeValue(JingleNames.Type, parts[7]);
        // generation defaults to "0" and network is always "1". A later "generation" pair
        // overrides the default.
        candidateEl.SetAttributeValue(JingleNames.Generation, "0");
        candidateEl.SetAttributeValue(JingleNames.Network, "1");
        // The extension tokens are read in pairs from index 8. An unknown key is skipped together
        // with its value.
        for (var i = 8; i < parts.Length; i += 2)
        {
            switch (parts[i])
            {
                case "raddr":
                    candidateEl.SetAttributeValue("rel-addr", parts[i + 1]);
                    break;
                case "rport":
                    candidateEl.SetAttributeValue("rel-port", parts[i + 1]);
                    break;
                case "generation":
                    candidateEl.SetAttributeValue(JingleNames.Generation, parts[i + 1]);
                    break;
                case "tcptype":
                    candidateEl.SetAttributeValue(JingleNames.TcpType, parts[i + 1]);
                    break;
            }
        }

        // A GUID in its default string form has 36 characters. Substring(24, 10) takes 10 of the
        // final 12 hex digits as a random candidate id.
        var id = Guid.NewGuid().ToString().Substring(24, 10);
        candidateEl.SetAttributeValue(JingleNames.ID, id);

        return candidateEl;
    }

    /// <summary>
    /// The prefixes are stripped only when both lines exist. The caller checks both values for null
    /// before using them.
    /// </summary>
    private static (string ufrag, string pwd) GetIceParams(string media, string session)
    {
        var ufrag = FindLine(media, "a=ice-ufrag:", session);
        var pwd = FindLine(media, "a=ice-pwd:", session);
        if (ufrag != null && pwd != null)
        {
            ufrag = ParseICEUfrag(ufrag);
            pwd = ParseICEPwd(pwd);
        }

        return (ufrag, pwd);
    }

    private static string ParseICEPwd(string line)
    {
        // 10 is the length of "a=ice-pwd:".
        return line.Substring(10);
    }

    private static string ParseICEUfrag(string line)
    {
        // 12 is the length of "a=ice-ufrag:".
        return line.Substring(12);
    }

    private static (string hash, string fingerprint) ParseFingerprint(string line)
    {
        // 14 is the length of "a=fingerprint:". For example, "a=fingerprint:sha-256 AB:CD" gives
        // ("sha-256", "AB:CD").
        var lineValue = line.Substring(14).Split(" ");
        var hash = lineValue[0];
        var fingerprint = lineValue[1];
        return (hash, fingerprint);
    }

    private static (string sctpMapNumber, string sctpMapProtocol, string streams) ParseSCTPMap(string line)
    {
        // 10 is the length of "a=sctpmap:". For example, "a=sctpmap:5000 webrtc-datachannel 1024"
        // gives number 5000, the protocol and streams 1024. Without a third token, streams is
        // null.
        var lineValue = line.Substring(10).Split(" ");
        var sctpMapNumber = lineValue[0];
        var sctpMapProtocol = lineValue[1];
        var streams = lineValue.Length > 2 ? lineValue[2] : null;
        return (sctpMapNumber, sctpMapProtocol, streams);
    }

    private static string ParseSCTPPort(string line)
    {
        // 12 is the length of "a=sctp-port:".
        return line.Substring(12);
    }

    private static (string id, string direction, string uri, string[] attributes) ParseExtmap(string line)
    {
        // 9 is the length of "a=extmap:". For example, "a=extmap:2/sendonly urn:x" gives id "2",
        // direction "sendonly" and uri "urn:x". Without "/", the direction is "both".
        var parts = line.Substring(9).Split(" ");
        var id = parts[0];
        var direction = "";
        if (id.IndexOf("/") == -1)
        {
            direction = "both";
        }
        else
        {
            direction = id.Substring(id.IndexOf("/") + 1);
            id = id.Substring(0, id.IndexOf("/"));
        }

        var uri = parts[1];
        var attributes = parts.Shift().Shift();
        return (id, direction, uri, attributes);
    }


    //Парсинг msid из ssrc линий
    private static string ParseMSIDAttribute(List<string> ssrcLines)
    {
        // Only a match after position 0 counts. For example, "a=ssrc:111 msid:s1 t1" gives "s1 t1"
        // once special characters are removed.
        var line = ssrcLines.FirstOrDefault(line => line.IndexOf(" msid:") > 0);
        if (line == null)
        {
            return null;
        }

        return FilterSpecialChars(line.Substring(line.IndexOf(" msid:") + 6));
    }

    //Парсинг videoType из ssrc линий
    private static string ParseVideoTypeLine(List<string> ssrcLines)
    {
        var typeAttr = " videoType:";
        var value = ssrcLines.FirstOrDefault(ssrcSdpLine => ssrcSdpLine.IndexOf(typeAttr) > 0);
        // Returns the text after " videoType:" on the first line that contains it, or null when no
        // line does.
        return value?.Substring(value.IndexOf(typeAttr) + typeAttr.Length);
    }

    private static string ParseSourceNameLine(List<string> ssrcLines)
    {
        var names = ssrcLines.FirstOrDefault(ssrcSdpLine => ssrcSdpLine.IndexOf(" name:") > 0);

        // Returns the text after " name:" on the first line that contains it, or null.
        // FromSdpToJingle makes a source element only when this is non-null.
        return names?.Substring(names.IndexOf(" name:") + 6);
    }

    private static Dictionary<string, List<string>> ParseSSRC(string media)
    {
        // Lines are grouped by ssrc number in their original order. For example, "a=ssrc:111
        // cname:x" and "a=ssrc:111 msid:y" are both stored under "111".
        var ssrc = new Dictionary<string, List<string>>();
        var lines = media.Split(Environment.NewLine);
        foreach (var line in lines)
        {
            if (line.Length >= 7 && line.Substring(0, 7) == "a=ssrc:")
            {
                var ssrcLine = line.Split("a=ssrc:")[1].Split(" ")[0];
                if (!ssrc.TryGetValue(ssrcLine, out var value))
                {
                    value = new List<string>();
                    ssrc[ssrcLine] = value;
                }

                value.Add(line);
            }
        }

        return ssrc;
    }

    //Построение RtcpFb
    private static void SetRtcpFbToJingle(XElement payloadType, string media, string fmtItem)
    {
        XNamespace rtcpFbNamespace = "urn:xmpp:jingle:apps:rtp:rtcp-fb:0";
        // The prefix is "a=rtcp-fb:" plus the payload id or "*", searched only in the media block.
        var fbFbs = SDPUtils.FindLines(media, "a=rtcp-fb:" + fmtItem, null);
        foreach (var fbFb in fbFbs)
        {
            var (_, type, attributes) = ParseRTCPFB(fbFb);
            // trr-int becomes a separate element whose value is its first argument. Any other type
            // keeps only its first argument as the subtype, so "a=rtcp-fb:96 nack pli" gives type
            // nack and subtype pli.
            if (type == "trr-int")
            {
                var fbFbEl = new XElement(rtcpFbNamespace + "rtcp-fb-trr-int", new XAttribute(JingleNames.Value, attributes[0].Trim()));
                payloadType.Add(fbFbEl);
            }
            else
            {
                var fbEl = new XElement(rtcpFbNamespace + "rtcp-fb", new XAttribute(JingleNames.Type, type));
                payloadType.Add(fbEl);
                if (attributes.Any())
                {
                    fbEl.SetAttributeValue(JingleNames.Subtype, attributes[0]);
                }
            }
        }
    }

    //Парсит rtcp-fb
    private static (string formatNumber, string type, string[] attributes) ParseRTCPFB(string line)
    {
        // 10 is the length of "a=rtcp-fb:". The first token is the payload id and the second is
        // the feedback type.
        var parts = line.Substring(10).Split(" ");

        var formatNumber = parts[0];
        var type = parts[1];
        var attributes = parts.Shift().Shift();
        return (formatNumber.Trim(), type.Trim(), attributes);
    }

    //пример значения fmtpConfig apt=96;rtx-time=2000 map: {apt: 96 , 'rtx-time': 2000}
    //Пример значения fmtpConfig x-google-min-bitrate=60;level-asymmetry-allowed=1;packetization-mode=1;profile-level-id=42001f map {level-asymmetry-allowed: 1, 'profile-level-id': '42001f', packetization-mode: 1, 'x-google-min-bitrate': 60}
    private static Dictionary<string, string> ParseFmtp(string line)
    {
        var dict = new Dictionary<string, string>();
        // The tokens after the leading "a=fmtp:<pt>" are joined without spaces before splitting on
        // ";", so spaces around semicolons disappear. Every name-less token is written to the
        // empty key, and only the last such token is kept.
        var parts = line.Split(" ");
        parts = parts.Shift();
        parts = string.Join("", parts).Split(";");
        foreach (var fmtp in parts)
        {
            var value = fmtp.Split('=');
            var key = value[0].Trim();
            var val = value.Length > 1 ? value[1] : null;
            if (!string.IsNullOrEmpty(key) && !string.IsNullOrEmpty(val))
            {
                dict[key] = val.Trim();
            }
            else if (!string.IsNullOrEmpty(key))
            {
                dict[""] = key.Trim();
            }
        }

        return dict;
    }

    //Парсит RTPMap
    private static (string id, string codec, string clockrate, string channels) ParseRTPMap(string line)
    {
        // 9 is the length of "a=rtpmap:". For example, "a=rtpmap:111 x/48000/2" gives ("111", "x",
        // "48000", "2"). Without a third part, channels defaults to "1".
        var parts = line.Substring(9).Split(" ");

        var id = parts[0];
        parts = parts[1].Split("/");
        var name = parts[0];
        var clockrate = parts[1];
        var channels = parts.Length > 2 ? parts[2] : "1";

        return (id.Trim(), name.Trim(), clockrate.Trim(), channels.Trim());
    }

    //Парсит медиа линию m=
    private static (string mediaType, string port, string prototcol, string[] fmt) ParseMLine(string line)
    {
        // Substring(2) removes "m=". For example, "m=audio 9 UDP/TLS/RTP/SAVPF 111 0" gives media
        // audio, port 9, the protocol, and fmt taken from the tokens after the protocol, which are
        // 111 and 0.
        var parts = line.Substring(2).Split(" ");
        var mediaType = parts[0].Trim();
        var port = parts[1].Trim();
        var prototcol = parts[2].Trim();
        var fmt = parts.Select(x => x.Trim()).ToArray().SubArray(3, parts.Length - 3);

        return (mediaType, port, prototcol, fmt);
    }

    //Ищет линию в source, затем в otherSource, если он не null
    private static string FindLine(string source, string pref, string otherSource = null)
    {
        // Matching uses StartsWith, so a prefix also matches longer attributes that begin with it.
        // The first match is returned trimmed.
        var lines = source.Split(Environment.NewLine);
        foreach (var line in lines)
        {
            if (line.StartsWith(pref))
            {
                return line.Trim();
            }
        }

        if (otherSource == null)
        {
            return null;
        }

        lines = otherSource.Split(Environment.NewLine);
        foreach (var line in lines)
        {
            if (line.StartsWith(pref))
            {
                return line.Trim();
            }
        }

        return null;
    }
}
