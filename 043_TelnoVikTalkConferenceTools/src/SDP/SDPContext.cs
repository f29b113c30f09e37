/*
 * Splits SDP text into a session block and one string per m= section, edits the sections in place,
 * and joins them back through Raw. Both editing methods act only on the first section whose text
 * starts with "m=" plus the lowercased media name, and they do nothing when no section matches.
 */
namespace TelnoVik.Talk.ConferenceTools.SDP
{
    public class SDPContext
    {
        public SDPContext(string sdp)
        {
            var media = sdp.Split(Environment.NewLine + "m=", StringSplitOptions.None);

            var medias = new List<string>();
            // Part 0 is the session. Each later part gets back the "m=" that the split consumed,
            // and every part except the last also gets back its newline. Example, with NL for
            // Environment.NewLine: "v=0 NL m=audio x NL m=video y" gives Session "v=0 NL" and
            // Media ["m=audio x NL", "m=video y"], so Raw reproduces the input.
            for(var i = 1; i < media.Length; i++)
            {
                var headerMedia = "m=" + media[i];
                if(i != media.Length - 1)
                    headerMedia += Environment.NewLine;
                medias.Add(headerMedia);
            }

            Media = medias.ToArray();
            Session = media[0] + Environment.NewLine;
        }

        public string[] Media { get; }
        public string Raw => Session + string.Join("", Media);
        public string Session { get; }

        public void AddLinesToMedia(string media, string lines)
        {
            for (var i = 0; i < Media.Length; i++)
            {
                if (Media[i].StartsWith("m=" + media.ToLower()))
                {
                    // Appends the text exactly as given, so callers must supply their own line
                    // breaks.
                    Media[i] += lines;
                    break;
                }
            }
        }

        public void RemoveLinesToMedia(string media, string[] ssrcs)
        {
            var context = "";
            var createMediaIndex = 0;
            for (var i = 0; i < Media.Length; i++)
            {
                if (Media[i].StartsWith("m=" + media.ToLower()))
                {
                    context = Media[i];
                    createMediaIndex = i;
                    break;
                }
            }

            if (string.IsNullOrEmpty(context))
            {
                return;
            }

            var allSsrcLines = new List<string>();

            foreach (var itemSsrc in ssrcs)
            {
                var ssrcLines = SDPUtils.FindLines(context, "a=ssrc:" + itemSsrc);
                if (ssrcLines.Any())
                {
                    allSsrcLines.AddRange(ssrcLines);
                }

                ssrcLines = SDPUtils.FindLines(context, "a=ssrc-group:FID " + itemSsrc);
                if (ssrcLines.Any())
                {
                    allSsrcLines.AddRange(ssrcLines);
                }
            }

            List<string> linesToRemove = new();
            // Keeps every line that is not exactly equal to a collected ssrc line, so despite its
            // name, linesToRemove holds the lines that remain. A final newline leaves an empty
            // last part, which is kept, so the rejoined section still ends with a newline.
            foreach (var line in context.Split(Environment.NewLine, StringSplitOptions.None))
            {
                if(!allSsrcLines.Contains(line))
                    linesToRemove.Add(line);
            }

            Media[createMediaIndex] = string.Join(Environment.NewLine, linesToRemove);
        }
    }
}
