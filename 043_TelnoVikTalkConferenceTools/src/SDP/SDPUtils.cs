/*
 * Finds SDP lines that start with a prefix, and looks in a second SDP text only when the first has
 * none.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace TelnoVik.Talk.ConferenceTools.SDP
{
    public static class SDPUtils
    {
        public static string[] FindLines(string source, string pref, string secondSource=null)
        {
            var result = new List<string>();
            foreach (var s in source.Split(Environment.NewLine))
                if (s.StartsWith(pref))
                    result.Add(s.Trim());

            // Results are never merged: any match in source means secondSource is ignored. Matched
            // lines are trimmed, which also removes a trailing carriage return.
            if (result.Any() || secondSource== null)
                return result.ToArray();
            
            foreach (var s in secondSource.Split(Environment.NewLine))
                if (s.StartsWith(pref))
                    result.Add(s.Trim());

            return result.ToArray();
        }
    }
}
