/*
 * Immutable source-to-target language pair with its translators; it can list the anonymous names
 * of the pair's anonymous translators.
 */
using System.Collections.Generic;
using System.Linq;

namespace TelnoVik.Talk.Rooms.Translation.Entities
{
    public class LanguagePair
    {
        public LanguagePair(string from, string to, ICollection<TranslatorUserRef> translators)
        {
            From = from;
            To = to;
            Translators = translators;
        }

        public string From { get; }
        public string To { get; }
        public ICollection<TranslatorUserRef> Translators { get; }

        public IEnumerable<string>? GetExternalTranslatorEmails()
        {
            // The null-conditional operator makes this return null, not an empty sequence, when
            // Translators is null.
            return Translators?.Where(t => t.IsAnonymous).Select(t => t.AnonymousName);
        }
    }
}
