/*
 * Reads a Jingle XML element into plain objects. GetContentDescriptions turns each content child's
 * description into media and payload data. GetSourceFromMessage turns the JSON text of a
 * json-message child into lists of sources for each owner. Elements are matched by local name
 * only, so any namespace is accepted. Required attributes are read through .Value directly, so a
 * missing one throws NullReferenceException.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json;
using System.Text.Json.Serialization;
using System.Xml.Linq;

namespace TelnoVik.Talk.ConferenceTools.Jingle
{
    public class JingleParser
    {
        public static ContentDescription[] GetContentDescriptions(XElement jingle)
        {
            var result = new List<ContentDescription>();
            foreach (var xContent in jingle.Elements().Where(x=>x.Name.LocalName=="content"))
            {
                // A content element with no description child passes null on, and
                // ToContentDescription then throws.
                var xDescription = xContent.Elements().FirstOrDefault(x=>x.Name.LocalName=="description");
                var description = ToContentDescription(xDescription);
                result.Add(description);
            }
            return result.ToArray();
        }
        
        public static Dictionary<string, JingleSource> GetSourceFromMessage(XElement jingle)
        {
            // With no json-message child the text is null, and Deserialize throws
            // ArgumentNullException.
            var text = jingle.Elements().FirstOrDefault(x=>x.Name.LocalName=="json-message")?.Value;
            var json = JsonSerializer.Deserialize<JsonElement>(text);
            var result = new Dictionary<string, JingleSource>();
            // Only the first top-level property is read, and its value is an object keyed by
            // owner. For example, {"conf": {"ownerA": [...]}} gives the single entry "ownerA". An
            // empty top-level object makes First throw.
            var conferenceSource = json.EnumerateObject().First();
            var jsonProperties = conferenceSource.Value.EnumerateObject().ToArray();
            var ssrcs = new List<string>();
            foreach (var jsonProperty in jsonProperties)
            {
                var jingleSource = new JingleSource
                {
                    AudioGroups = new List<List<object>>(),
                    JingleSourceItems = new List<JingleSourceItem>(),
                };
                // A repeated owner name makes Dictionary.Add throw ArgumentException.
                result.Add(jsonProperty.Name, jingleSource);
                // Each owner's value must be an array, or EnumerateArray throws. Positions 0 to 3
                // hold video sources, video groups, audio sources and audio groups. Positions past
                // the end stay null, so a two-item array yields video data only.
                var jsonSources = jsonProperty.Value.EnumerateArray().ToArray();
                var videoSsrcsJson = jsonSources?.Length >0 ? jsonSources[0] : null as JsonElement?;
                var videoSsrcGroupsJson = jsonSources?.Length >1? jsonSources[1]: null as JsonElement?;
                var audioSsrcsJson = jsonSources?.Length >2? jsonSources[2]: null as JsonElement?;
                var audioSsrcGroupsJson = jsonSources?.Length >3? jsonSources[3]: null as JsonElement?;
                
                // A position that is not an array, such as a JSON null, is skipped, so one slot
                // can be left empty without shifting the others.
                if (videoSsrcsJson != null && videoSsrcsJson.Value.ValueKind==JsonValueKind.Array)
                {
                    foreach (var sourceJson in videoSsrcsJson.Value.EnumerateArray().ToArray())
                    {
                        // Video and audio sources share one list, and only their Type tells them
                        // apart.
                        var jsonSourceItem = GetJingleSourceItem(sourceJson,"video");
                        ssrcs.Add(jsonSourceItem.S);
                        jingleSource.JingleSourceItems.Add(jsonSourceItem);
                    }
                }

                if (videoSsrcGroupsJson != null && videoSsrcGroupsJson.Value.ValueKind == JsonValueKind.Array)
                {
                    // VideoGroups is set only here and stays null when this slot is absent or not
                    // an array. AudioGroups, by contrast, starts as an empty list.
                    jingleSource.VideoGroups = GetSourceGroups(videoSsrcGroupsJson);
                }


                if (audioSsrcsJson != null && audioSsrcsJson.Value.ValueKind==JsonValueKind.Array)
                {
                    foreach (var sourceJson in audioSsrcsJson.Value.EnumerateArray().ToArray())
                    {
                        var jsonSourceItem = GetJingleSourceItem(sourceJson,"audio");
                        ssrcs.Add(jsonSourceItem.S);
                        jingleSource.JingleSourceItems.Add(jsonSourceItem);
                    }
                }
                if (audioSsrcGroupsJson != null && audioSsrcGroupsJson.Value.ValueKind==JsonValueKind.Array)
                {
                    jingleSource.AudioGroups = GetSourceGroups(audioSsrcGroupsJson);
                }
            }
            return result;
        }

        /// <summary>
        /// Turns an array of arrays into one list per group, keeping numbers as long and strings as
        /// they are. For example, [["FID", 1, 2]] gives one group holding "FID", 1L and 2L. Other
        /// kinds such as null or bool are dropped. An inner item that is not an array throws, and
        /// so does a number with a fraction or outside the long range.
        /// </summary>
        private static List<List<object>> GetSourceGroups([System.Diagnostics.CodeAnalysis.DisallowNull] JsonElement? videoSsrcGroups)
        {
            var result = new List<List<object>>();
            foreach (var jsonElement in videoSsrcGroups.Value.EnumerateArray().ToArray())
            {
                var sourceGroup = new List<object>();
                result.Add(sourceGroup);
                foreach (var element in jsonElement.EnumerateArray().ToArray())
                {
                    if (element.ValueKind == JsonValueKind.Number)
                    {
                        sourceGroup.Add(element.GetInt64());
                    }
                    if (element.ValueKind == JsonValueKind.String)
                    {
                        sourceGroup.Add(element.GetString());
                    }
                }    
            }
            return result;
        }

        private static JingleSourceItem GetJingleSourceItem(JsonElement sourceInfo,string type)
        {
            // Every property value goes through ToString, so a numeric ssrc becomes its text. The
            // item must be a JSON object, and a repeated property name makes ToDictionary throw.
            var prop = sourceInfo.EnumerateObject()
                .ToDictionary(x => x.Name, x => x.Value.ToString());
            // A missing m, n or s key gives null instead of throwing.
            return new JingleSourceItem
            {
                Type = type,
                M = prop.TryGetValue("m", out var m)? m:null,
                N = prop.TryGetValue("n", out var n)? n:null,
                S = prop.TryGetValue("s", out var s)? s:null
            };
        }
        
        private static ContentDescription ToContentDescription(XElement xDescription)
        {
            var contentDescription = new ContentDescription
            {
                Media = xDescription.Attribute("media").Value
            };

            var xPayloadTypes = xDescription.Elements().Where(x=>x.Name.LocalName == "payload-type");
            // Payloads keep the XML order of the payload-type children.
            contentDescription.Payloads = xPayloadTypes.Select(ToPayload).ToArray();
            return contentDescription;
        }
        
        private static DescriptionPayload ToPayload(XElement xPayload)
        {
            // Channels is optional, and every other attribute here is required. Convert.ToInt32
            // throws FormatException on text that is not a number.
            var result = new DescriptionPayload
            {
                Name = xPayload.Attribute("name").Value,
                Id =Convert.ToInt32(xPayload.Attribute("id").Value),
                Clockrate = Convert.ToInt32(xPayload.Attribute("clockrate").Value),
                Channels = xPayload.Attribute("channels")!=null? Convert.ToInt32(xPayload.Attribute("channels").Value) : null
            };

            var xParameters = xPayload.Elements().Where(x=>x.Name.LocalName=="parameter");
            var xRtspItems = xPayload.Elements().Where(x=>x.Name.LocalName=="rtcp-fb");

            result.Parameters = xParameters.Select(ToPayloadParameter).ToArray();
            result.RtspItems = xRtspItems.Select(ToRtspItem).ToArray();
            
            return result;
        }

        private static PayloadParameter ToPayloadParameter(XElement xParameter)
        {
            return new PayloadParameter
            {
                Name = xParameter.Attribute("name").Value,
                Value = xParameter.Attribute("value").Value
            };
        }
        
        private static RtcpFb ToRtspItem(XElement xRtspItem)
        {
            return new RtcpFb
            {
                Type = xRtspItem.Attribute("type").Value,
                SubType = xRtspItem.Attribute("subtype")?.Value
            };
        }
    }
}
