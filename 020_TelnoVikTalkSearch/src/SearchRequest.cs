/*
 * Base search input: a free-text term, limited to 500 characters by validation.
 */
using System.ComponentModel.DataAnnotations;

namespace TelnoVik.Talk.Search
{
    public record SearchRequest
    {
        [StringLength(500)]
        public string SearchTerm { get; init; }
    }
}
