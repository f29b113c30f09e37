/*
 * Reads translation languages from the repository: all of them, only the common ones, or a map
 * from designation to lower-cased name. Each call queries the store again and returns a
 * materialised snapshot.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

using Backyard.Data.Extensions;

using TelnoVik.Talk.MongoDb.Extensions;
using TelnoVik.Talk.Rooms.Translation.Entities;

namespace TelnoVik.Talk.Rooms.Translation.Services
{
    public class TranslationLanguagesService : ITranslationLanguagesService
    {
        private readonly IExtendedRepository<TranslationLanguage> _translationLanguagesRepository;

        public TranslationLanguagesService(IExtendedRepository<TranslationLanguage> translationLanguagesRepository)
        {
            _translationLanguagesRepository = translationLanguagesRepository;
        }

        public async Task<IReadOnlyCollection<TranslationLanguage>> GetAll()
        {
            return await _translationLanguagesRepository
                .GetAll()
                .ToArrayAsync();
        }

        /// <summary>
        /// Only languages whose IsCommon flag is set are returned; an empty result is an empty
        /// array.
        /// </summary>
        public async Task<IReadOnlyCollection<TranslationLanguage>> GetCommon()
        {
            return await _translationLanguagesRepository
                .GetAll()
                .Where(language => language.IsCommon)
                .ToArrayAsync();
        }

        /// <summary>
        /// A designation en with name English maps to english; ToLower uses the current culture,
        /// and a null Name would throw.
        /// </summary>
        public async Task<IReadOnlyDictionary<string, string>> GetDesignationNames()
        {
            return await _translationLanguagesRepository
                .GetAll()
                .ToDictionaryAsync(language => language.Designation, language => language.Name.ToLower());
        }
    }
}
