namespace TelnoVik.Talk.Translation;

public interface ITranslationService
{
    /// <summary>
    /// The text under the key in the language; a key no registered data holds for that language comes back as is.
    /// </summary>
    string GetLocalizedString(string key, TranslationLang lang);
}
