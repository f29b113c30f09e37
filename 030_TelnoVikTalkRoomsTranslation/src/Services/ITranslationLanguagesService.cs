/*
 * Asynchronous lookup of translation languages: every language, a common subset, and a
 * string-to-string map of designation names.
 */
using System.Collections.Generic;
using System.Threading.Tasks;

using JetBrains.Annotations;

using TelnoVik.Talk.Rooms.Translation.Entities;

namespace TelnoVik.Talk.Rooms.Translation.Services;

[PublicAPI]
public interface ITranslationLanguagesService
{
    Task<IReadOnlyCollection<TranslationLanguage>> GetAll();
    Task<IReadOnlyCollection<TranslationLanguage>> GetCommon();
    /// <summary>
    /// The result is read-only, so callers cannot alter the lookup.
    /// </summary>
    Task<IReadOnlyDictionary<string, string>> GetDesignationNames();
}
