/*
 * Supplies Russian and English labels for the statistics keys: participant or guest, yes or no,
 * and internal or anonymous.
 */
using System.Collections.Generic;

using TelnoVik.Talk.Translation;

namespace TelnoVik.Talk.Rooms.Statistics.Translations;

internal class StatisticsTranslationData : TranslationDataBase
{
    /// <summary>
    /// Because the property is expression-bodied, every read builds a new list and new
    /// dictionaries, so a change made by one caller is not seen by the next; both languages fill
    /// the same six keys.
    /// </summary>
    public override List<LangTranslationData> LangTranslations => new()
    {
        new LangTranslationData
        {
            Lang = TranslationLang.Ru,
            Translations = new Dictionary<string, string>
            {
                [TranslationKeys.RegisteredUser] = "Участник",
                [TranslationKeys.Guest] = "Гость",
                [TranslationKeys.Yes] = "Да",
                [TranslationKeys.No] = "Нет",
                [TranslationKeys.KnownUser] = "Внутренний",
                [TranslationKeys.Anonymous] = "Анонимный",
            }
        },
        new LangTranslationData
        {
            Lang = TranslationLang.En,
            Translations = new Dictionary<string, string>
            {
                [TranslationKeys.RegisteredUser] = "Participant",
                [TranslationKeys.Guest] = "Guest",
                [TranslationKeys.Yes] = "Yes",
                [TranslationKeys.No] = "No",
                [TranslationKeys.KnownUser] = "Internal",
                [TranslationKeys.Anonymous] = "Anonymous",
            }
        }
    };
}
