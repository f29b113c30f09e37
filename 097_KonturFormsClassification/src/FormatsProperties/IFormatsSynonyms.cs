/*
 * Declares lookups of synonym sets keyed by integer id, either as whole dictionaries or for a
 * single format or form id.
 */
using System.Collections.Generic;

namespace Kontur.FormsClassification.FormatsProperties
{
    public interface IFormatsSynonyms
    {
        Dictionary<int, FormatSynonyms> GetAllFormatsSynonyms();
        Dictionary<int, FormatSynonyms> GetAllFormsSynonyms();
        FormatSynonyms GetFormatSynonyms(int formatId);
        FormatSynonyms GetFormSynonyms(int formId);
    }
}
