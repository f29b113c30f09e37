/*
 * Kiosk search criteria: filters on daemon status and version, a free-text search and paging.
 * SearchFilter turns one filter into a LINQ Where over a queryable.
 */
using System.Linq.Expressions;

using TelnoVik.Talk.Kiosk.Domain;

namespace TelnoVik.Talk.Kiosk.Api
{
    public class SearchKioskRequest
    {
        public SearchFilter<KioskDaemonStatus> Status { get; set; }
        public SearchFilter<string> Version { get; set; }
        public string ComplexSearch { get; set; }
        public int? Offset { get; set; }
        public int? PageSize { get; set; }
    }

    /// <summary>
    /// Keeps items whose field is one of Values (or none of them when Exclude is set).
    /// </summary>
    public class SearchFilter<TField>
    {
        public TField[] Values { get; set; } = [];
        public bool Exclude { get; set; }

        public IQueryable<T> ApplyTo<T>(IQueryable<T> source, Expression<Func<T, TField>> field)
        {
            // A null Values acts as empty, so an include filter then matches nothing and an
            // exclude filter matches everything.
            var values = Values ?? [];
            // Builds Enumerable.Contains(values, field) as an expression tree that a LINQ provider
            // can translate; for example, Values [Active, Blocked] with k => k.Status gives k =>
            // [Active, Blocked].Contains(k.Status).
            var contains = Expression.Call(typeof(Enumerable), nameof(Enumerable.Contains), new[] { typeof(TField) },
                                           Expression.Constant(values), field.Body);
            Expression body = Exclude ? Expression.Not(contains) : contains;
            // Reuses the field's own parameter so that the new body refers to the same item.
            return source.Where(Expression.Lambda<Func<T, bool>>(body, field.Parameters));
        }
    }
}
