/*
 * Merges the language texts of every registered TranslationDataBase into one dictionary per
 * language when it is built, then answers each lookup from that dictionary.
 */
namespace TelnoVik.Talk.Translation;

/// <summary>
/// Looks texts up in every registered TranslationDataBase, read once when the service is made.
/// </summary>
public class TranslationService : ITranslationService
{
    public TranslationService(IEnumerable<TranslationDataBase> translationData)
    {
        foreach (var langData in translationData.SelectMany(data => data.LangTranslations))
        {
            if (!_translations.TryGetValue(langData.Lang, out var texts))
                _translations[langData.Lang] = texts = new Dictionary<string, string>();
            // A key already present for the language is overwritten, so the data set that comes
            // later from the container wins; if two sets both give En "ok", the second set's text
            // is kept.
            foreach (var (key, text) in langData.Translations)
                texts[key] = text;
        }
    }

    public string GetLocalizedString(string key, TranslationLang lang)
    {
        return _translations.TryGetValue(lang, out var texts) && texts.TryGetValue(key, out var text) ? text : key;
    }

    /// <summary>
    /// Field initializers run before the constructor body, so this dictionary already exists when
    /// the constructor fills it.
    /// </summary>
    private readonly Dictionary<TranslationLang, Dictionary<string, string>> _translations = new();
}
