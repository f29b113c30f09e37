namespace TelnoVik.Talk.Translation;

/// <summary>
/// The texts of one language, by key.
/// </summary>
public class LangTranslationData
{
    public TranslationLang Lang { get; set; }

    public Dictionary<string, string> Translations { get; set; } = new();
}
