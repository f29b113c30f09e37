/*
 * Checks note ownership: a null note gives false, otherwise the creator's id must equal userId.
 */
using TelnoVik.Talk.Notes.Models;

namespace TelnoVik.Talk.Notes.Extensions
{
    public static class NoteExtensions
    {
        public static bool IsOwner(this Note noteRecord, string userId) =>
            noteRecord != null && noteRecord.CreatedBy.Id == userId;
    }
}
