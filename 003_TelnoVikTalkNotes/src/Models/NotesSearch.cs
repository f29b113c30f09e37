/*
 * Search criteria for notes by domain, user and term, with optional paging; only IncludeRemoved
 * stays settable after construction.
 */
namespace TelnoVik.Talk.Notes.Models
{
    public class NotesSearch
    {
        public string DomainId { get; init; }
        public string UserId { get; init; }
        public string SearchTerm { get; init; }
        public int? Take { get; init; }
        public int? Skip { get; init; }
        public bool IncludeRemoved { get; set; }
    }
}
