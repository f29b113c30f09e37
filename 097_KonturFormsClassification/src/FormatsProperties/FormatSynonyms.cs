/*
 * Holds a name, short name, code and synonym list. The constructor splits a '|'-separated string,
 * dropping empty pieces before trimming, so "a| b |c" gives a, b, c, while "a| |c" keeps an empty
 * string in the middle. ExtendSynonyms appends only entries not already present.
 */
using System;
using System.Collections.Generic;

namespace Kontur.FormsClassification.FormatsProperties
{
    public class FormatSynonyms
    {
        public string Code;
        public string Name;
        public string ShortName;
        public List<string> Synonyms;

        public FormatSynonyms(string name, string shortName, string code, string synonyms)
        {
            Name = name;
            ShortName = shortName;
            Code = code;
            Synonyms = new List<string>();
            if (!string.IsNullOrEmpty(synonyms))
                Synonyms.AddRange(synonyms.Split(new[] {'|'}, StringSplitOptions.RemoveEmptyEntries));
            Synonyms = Synonyms.ConvertAll(s => s.Trim());
        }

        public void ExtendSynonyms(List<string> synonyms)
        {
            foreach (var synonym in synonyms)
                if (!Synonyms.Contains(synonym))
                    Synonyms.Add(synonym);
        }
    }
}
