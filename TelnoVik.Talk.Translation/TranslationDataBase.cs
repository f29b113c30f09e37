namespace TelnoVik.Talk.Translation;

/// <summary>
/// A set of texts a part registers with AddTranslationData; the translation service reads all of them.
/// </summary>
public abstract class TranslationDataBase
{
    public abstract List<LangTranslationData> LangTranslations { get; }
}
