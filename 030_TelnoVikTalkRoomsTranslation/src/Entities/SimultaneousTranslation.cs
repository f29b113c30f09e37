/*
 * Holds a set of language pairs and an enabled flag, and derives flat views across all pairs:
 * every translator, the anonymous names of anonymous translators, and the distinct language codes
 * used.
 */
using System.Collections.Generic;
using System.Linq;

namespace TelnoVik.Talk.Rooms.Translation.Entities
{
    public class SimultaneousTranslation
    {
        /// <summary>
        /// Enabled defaults to false with this constructor.
        /// </summary>
        public SimultaneousTranslation(IReadOnlyCollection<LanguagePair> languagePairs) : this(false, languagePairs)
        {
        }

        public SimultaneousTranslation(bool enabled, IReadOnlyCollection<LanguagePair> languagePairs)
        {
            Enabled = enabled;
            LanguagePairs = languagePairs;
        }

        public bool Enabled { get; }
        public IReadOnlyCollection<LanguagePair> LanguagePairs { get; }

        public IEnumerable<string> GetExternalTranslatorsEmails() => LanguagePairs.SelectMany(lp => lp.Translators)
            .Where(t => t.IsAnonymous)
            .Select(t => t.AnonymousName);

        public IEnumerable<TranslatorUserRef> GetAllTranslators() => LanguagePairs.SelectMany(lp => lp.Translators);

        /// <summary>
        /// From codes come first, then To codes, with duplicates dropped: pairs ru→en and en→de
        /// give ru, en, de.
        /// </summary>
        public IEnumerable<string> GetAllLanguageCodes() => LanguagePairs.Select(lp => lp.From)
            .Concat(LanguagePairs.Select(lp => lp.To))
            .Distinct();
    }
}
