/*
 * Extension methods for keyset pagination over IQueryable and for joining predicate expressions.
 * GetPage checks the page token against a hash of the filtered, sorted query, narrows the query
 * with a cursor predicate built from the token's last value and Id, sorts it, loads one extra row
 * to detect the end, and builds next and previous tokens. And and Or merge lambdas under one
 * shared parameter, which the filter and cursor steps depend on. ToListByBatchAsync loads a whole
 * query in parallel Skip/Take batches.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Threading;
using System.Threading.Tasks;

using Backyard.Data;
using Backyard.Data.Extensions;

using TelnoVik.Talk.Common.Extensions;
using TelnoVik.Talk.Common.Helpers;
using TelnoVik.Talk.Common.Pagination.HashEvaluator;

namespace TelnoVik.Talk.Common.Pagination.Extensions
{
    public static class QueryableExtensions
    {
        /// <summary>
        /// Counts the rows first, then fetches Skip/Take windows concurrently into a ConcurrentBag,
        /// so the returned list does not keep the query's order.
        /// </summary>
        public static async Task<List<T>> ToListByBatchAsync<T>(this IQueryable<T> source, int batchSize, int maxDegreeOfParallelism, CancellationToken token = default)
        {
            var result = new ConcurrentBag<T>();
            var tasks = new List<Func<Task>>();

            var totalCount = await source.CountAsync(token);
            // One deferred batch per window: with totalCount 250 and batchSize 100, skip takes 0,
            // 100 and 200, giving three tasks, the last reading 50 rows.
            for (var skip = 0; skip < totalCount; skip += batchSize)
            {
                // Copied because the for variable is shared by all closures; without the copy
                // every batch would read the final skip value.
                var local = skip;
                tasks.Add(async () =>
                    {
                        var batch = await source.Skip(local).Take(batchSize).ToListAsync(token);

                        foreach (var item in batch)
                            result.Add(item);
                    });
            }

            // No query has run yet: the delegates start only when RunParallel invokes them, with
            // maxDegreeOfParallelism passed along.
            await tasks.RunParallel(maxDegreeOfParallelism, token);

            return result.ToList();
        }

        /// <summary>
        /// Returns up to take entities past the token's cursor (before it for a previous-page
        /// token), plus tokens for the neighbouring pages; filters act as OR-ed alternatives, each
        /// restricted by the cursor.
        /// </summary>
        internal static async Task<Page<TEntity, TMember>> GetPage<TEntity, TMember>(this IQueryable<TEntity> queryable,
                                                                                     PageToken<TMember> pageToken,
                                                                                     int take,
                                                                                     bool ascendingOrder = true,
                                                                                     IList<Expression<Func<TEntity, bool>>> filters = null,
                                                                                     IHashEvaluator hashEvaluator = null)
            where TEntity : IHasPrimaryKey<string>
        {
            var memberSelector = ExpressionHelper.BuildMemberSelector<TEntity, TMember>(pageToken.MemberName);

            // By default the hash covers the filtered and sorted query without the cursor
            // predicate, so every page of one query shares the same version.
            hashEvaluator ??= new QueryableHashEvaluator<TEntity>(ToHashableQuery(queryable,
                                                                                  memberSelector,
                                                                                  ascendingOrder,
                                                                                  pageToken.MemberIsUnique,
                                                                                  filters));

            var queryHash = hashEvaluator.Evaluate();

            // A first-page token carries no version to check; any other token must come from a
            // query with the same hash, otherwise InvalidOperationException is thrown.
            if (!pageToken.IsFirst && queryHash != pageToken.Version)
                throw new InvalidOperationException("Текущий PageToken не соответствует запросу");

            // A previous page is read by walking backwards from the cursor, so the sort is flipped
            // here and the rows are reversed after loading.
            if (pageToken.IsPrev)
                ascendingOrder = !ascendingOrder;

            queryable = queryable.ApplyFilters(pageToken, filters, memberSelector, ascendingOrder)
                                 .ApplySort(memberSelector, ascendingOrder, pageToken.MemberIsUnique);
            // One extra row is requested as a sentinel: with take 10, getting 11 rows means more
            // exist and the 11th is dropped; getting 10 or fewer means the end in this direction.
            var loadItems = await queryable.Take(take + 1).ToListAsync();
            var isLastPage = loadItems.Count <= take;
            if (!isLastPage)
                loadItems.RemoveAt(loadItems.Count - 1);

            if (pageToken.IsPrev)
                loadItems.Reverse();

            // Forward paging that reached the end gets no next token; otherwise the next token is
            // built from the last row shown and the query hash.
            var next = pageToken.IsNext && isLastPage
                           ? null
                           : PageToken<TMember>.CreateNext(loadItems.LastOrDefault(), memberSelector, pageToken.MemberIsUnique, queryHash, false);
            // Reads as IsFirst || (IsPrev && isLastPage): no previous token on the first page or
            // when backward paging reached the start; otherwise it is built from the first row
            // shown with the prev flag set.
            var prev = pageToken.IsFirst || pageToken.IsPrev && isLastPage
                           ? null
                           : PageToken<TMember>.CreateNext(loadItems.FirstOrDefault(), memberSelector, pageToken.MemberIsUnique, queryHash, true);

            return new Page<TEntity, TMember>(loadItems, next, prev);
        }

        /// <summary>
        /// Builds the query whose hash versions the tokens: the same filters and sort as a page,
        /// but without any cursor predicate.
        /// </summary>
        private static IQueryable<TEntity> ToHashableQuery<TEntity, TMember>(this IQueryable<TEntity> queryable,
                                                                             Expression<Func<TEntity, TMember>> memberSelector,
                                                                             bool ascendingOrder,
                                                                             bool memberIsUnique,
                                                                             IList<Expression<Func<TEntity, bool>>> filters)
            where TEntity : IHasPrimaryKey<string>
        {
            if (filters == null)
                return queryable.ApplySort(memberSelector, ascendingOrder, memberIsUnique);

            // Filters are OR-ed into one predicate; an empty list makes Aggregate throw, while
            // null skips filtering entirely.
            var filterExpr = filters.Aggregate((totalFilter, currentFilter) => currentFilter.Or(totalFilter));
            return queryable.Where(filterExpr).ApplySort(memberSelector, ascendingOrder, memberIsUnique);
        }

        private static IQueryable<TEntity> ApplyFilters<TEntity, TMember>(this IQueryable<TEntity> queryable,
                                                                          PageToken<TMember> pageToken,
                                                                          IList<Expression<Func<TEntity, bool>>> filters,
                                                                          Expression<Func<TEntity, TMember>> memberSelector,
                                                                          bool ascendingOrder = true)
            where TEntity : IHasPrimaryKey<string>
        {
            // Without filters the cursor predicate alone narrows the query; a first-page token has
            // no cursor, so the query passes through unchanged.
            if (filters == null)
            {
                return !pageToken.IsFirst
                           ? queryable.Where(BuildPredicate(pageToken, memberSelector, ascendingOrder))
                           : queryable;
            }

            if (!pageToken.IsFirst)
            {
                // The cursor predicate is AND-ed into each filter before OR-ing, giving (f1 and c)
                // or (f2 and c); the entries of the passed list are replaced in place.
                for (var i = 0; i < filters.Count; i++)
                    filters[i] = filters[i].And(BuildPredicate(pageToken, memberSelector, ascendingOrder));
            }

            var filter = filters.Aggregate((totalFilter, currentFilter) => currentFilter.Or(totalFilter));
            return queryable.Where(filter);
        }

        //https://github.com/dotnet/runtime/issues/25760
        private static IOrderedQueryable<TEntity> ApplySort<TEntity, TMember>(this IQueryable<TEntity> queryable,
                                                                              Expression<Func<TEntity, TMember>> memberSelector,
                                                                              bool ascendingOrder,
                                                                              bool memberIsUnique)
            where TEntity : IHasPrimaryKey<string>
        {
            // For a non-unique member Id is added as a second key in the same direction, so rows
            // with equal members keep a fixed order that the Id comparison in BuildPredicate can
            // follow.
            if (ascendingOrder)
            {
                return memberIsUnique
                           ? queryable.OrderBy(memberSelector)
                           : queryable.OrderBy(memberSelector).ThenBy(e => ((IHasPrimaryKey<string>)e).Id);
            }

            return memberIsUnique
                       ? queryable.OrderByDescending(memberSelector)
                       : queryable.OrderByDescending(memberSelector).ThenByDescending(e => ((IHasPrimaryKey<string>)e).Id);
        }

        /// <summary>
        /// Builds the cursor condition that admits only rows past the token's position in the given
        /// direction.
        /// </summary>
        private static Expression<Func<TEntity, bool>> BuildPredicate<TEntity, TMember>(this PageToken<TMember> pageToken,
                                                                                        Expression<Func<TEntity, TMember>> memberSelector,
                                                                                        bool ascendingOrder)
            where TEntity : IHasPrimaryKey<string>
        {
            // When the last value equals default(TMember), such as null, the condition becomes
            // member != default instead of a comparison from ExpressionHelper.
            var compareExpression = object.Equals(pageToken.LastValue, default(TMember))
                                        ? Expression.NotEqual(memberSelector.Body, Expression.Constant(default(TMember), typeof(TMember)))
                                        : ExpressionHelper.BuildCompareExpression(memberSelector, pageToken.LastValue, ascendingOrder);

            var entityParam = memberSelector.Parameters[0];

            // A unique member pins the position by itself, so no Id tie-break is needed.
            if (pageToken.MemberIsUnique)
                return Expression.Lambda<Func<TEntity, bool>>(compareExpression, entityParam);

            // Ties are broken by Id: member past the last value, or member equal to it and Id past
            // LastObjectId. If the built comparison is greater-than for ascending, a cursor of 5
            // and "b" admits (5, "c") and (6, "a") but not (5, "a").
            var lastValConst = Expression.Constant(pageToken.LastValue, typeof(TMember));
            var equal = Expression.Equal(memberSelector.Body, lastValConst);

            // Reads the property named Id by name, so TEntity must expose it as a string.
            var stringSelector = Expression.Lambda<Func<TEntity, string>>(Expression.Property(entityParam, "Id"), entityParam);
            var idCompare = ExpressionHelper.BuildCompareExpression(stringSelector, pageToken.LastObjectId, ascendingOrder);

            var andExpr = Expression.AndAlso(equal, idCompare);
            // Both branches use the selector's own parameter, so the final lambda binds every
            // reference to one entity.
            return Expression.Lambda<Func<TEntity, bool>>(Expression.OrElse(compareExpression, andExpr), entityParam);
        }

        /// <summary>
        /// Joins two predicates with AndAlso under a fresh parameter x; each side's own parameter
        /// is rewritten to x, because the two lambdas have separate parameters and a body referring
        /// to an unbound one cannot be compiled or translated.
        /// </summary>
        public static Expression<Func<T, bool>> And<T>(this Expression<Func<T, bool>> left, Expression<Func<T, bool>> right)
        {
            var param = Expression.Parameter(typeof(T), "x");

            var leftVisitor = new ReplaceExpressionVisitor(left.Parameters[0], param);
            var leftExpression = leftVisitor.Visit(left.Body);

            var rightVisitor = new ReplaceExpressionVisitor(right.Parameters[0], param);
            var rightExpression = rightVisitor.Visit(right.Body);
            return Expression.Lambda<Func<T, bool>>(Expression.AndAlso(leftExpression!, rightExpression!), param);
        }

        /// <summary>
        /// Same parameter rewrite as And, joined with OrElse instead.
        /// </summary>
        public static Expression<Func<T, bool>> Or<T>(this Expression<Func<T, bool>> left, Expression<Func<T, bool>> right)
        {
            var param = Expression.Parameter(typeof(T), "x");

            var leftVisitor = new ReplaceExpressionVisitor(left.Parameters[0], param);
            var leftExpression = leftVisitor.Visit(left.Body);

            var rightVisitor = new ReplaceExpressionVisitor(right.Parameters[0], param);
            var rightExpression = rightVisitor.Visit(right.Body);
            return Expression.Lambda<Func<T, bool>>(Expression.OrElse(leftExpression!, rightExpression!), param);
        }

        private class ReplaceExpressionVisitor : ExpressionVisitor
        {
            private readonly Expression oldValue;
            private readonly Expression newValue;

            public ReplaceExpressionVisitor(Expression oldValue, Expression newValue)
            {
                this.oldValue = oldValue;
                this.newValue = newValue;
            }

            /// <summary>
            /// Matching is by reference, so only that exact parameter node is swapped; every other
            /// node is rebuilt by the base visitor.
            /// </summary>
            public override Expression? Visit(Expression? node)
            {
                if (node == oldValue)
                    return newValue;
                return base.Visit(node);
            }
        }
    }
}
