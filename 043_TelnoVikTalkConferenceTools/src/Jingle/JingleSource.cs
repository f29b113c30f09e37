/*
 * Holds the sources announced for each owner. Each JingleSource keeps that owner's audio and video
 * source items in one list, and keeps its groups as raw lists of numbers and strings.
 */
using System.Collections.Generic;

namespace TelnoVik.Talk.ConferenceTools.Jingle
{
    public class JingleSource
    {
        public List<JingleSourceItem> JingleSourceItems { get; set; }

        public List<List<object>> AudioGroups { get; set; }

        public List<List<object>> VideoGroups { get; set; }
    }

    public class JingleSourceItem
    {
        public string Type { get; set; }
        /// <summary>
        /// S, N and M hold the s, n and m values from the JSON, and any of them may be null.
        /// </summary>
        public string S { get; set; }

        public string N { get; set; }
        public string M { get; set; }
    }

    public class SourceGroup
    {
        public string Id { get; set; }

        public bool IsSingle { get; set; }
        
        public string Semaintic { get; set; }
        
        public string Type { get; set; }
        
        public List<string> Srsc { get; set; }
        
        public List<JingleSourceItem> SourceItems { get; set; }
    }
}
