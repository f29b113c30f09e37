/*
 * Stored translation language with a name, a designation and a flag for commonly used ones; the
 * parameterless constructor and private setters let persistence populate it.
 */
using Backyard.Data;

namespace TelnoVik.Talk.Rooms.Translation.Entities
{
    public class TranslationLanguage : IHasPrimaryKey<string>
    {
        public TranslationLanguage()
        {
        }

        public TranslationLanguage(string name, string designation, bool isCommon)
        {
            Name = name;
            Designation = designation;
            IsCommon = isCommon;
        }

        /// <summary>
        /// The three-argument constructor leaves this unset, so the id is generated on insert.
        /// </summary>
        public string Id { get; private set; }
        public string Name { get; private set; }
        public string Designation { get; private set; }
        public bool IsCommon { get; private set; }
    }
}
