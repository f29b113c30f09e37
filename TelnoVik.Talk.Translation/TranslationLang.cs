namespace TelnoVik.Talk.Translation;

/// <summary>
/// Language a text is shown in.
/// </summary>
public enum TranslationLang
{
    Ru,
    En,
}
