/*
 * Holds one page request (query, token, page size and order) plus optional OR filters and a hash
 * evaluator, set through the fluent With methods before GetPage is called. GetPage passes
 * everything to the queryable GetPage extension and encrypts the resulting next and previous
 * tokens with the shared encryption service.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Threading.Tasks;

using Backyard.Data;

using TelnoVik.Talk.Common.Encryption;
using TelnoVik.Talk.Common.Pagination.Extensions;
using TelnoVik.Talk.Common.Pagination.HashEvaluator;

namespace TelnoVik.Talk.Common.Pagination
{
    /// <summary>
    /// Collects the optional parts of a page query (OR filters, a hash evaluator), then reads the page
    /// and encrypts its tokens.
    /// </summary>
    public class ProtectedPageBuilder<TEntity, TMember>
        where TEntity : IHasPrimaryKey<string>
    {
        private readonly IEncryptionService encryptionService;
        private readonly IQueryable<TEntity> queryable;
        private readonly PageToken<TMember> pageToken;
        private readonly int take;
        private readonly bool ascendingOrder;
        /// <summary>
        /// Left null unless WithAdditionalOrFilters is called; the list reference is stored as
        /// given.
        /// </summary>
        private IList<Expression<Func<TEntity, bool>>> filters;
        private IHashEvaluator hashEvaluator;

        public ProtectedPageBuilder(IEncryptionService encryptionService, IQueryable<TEntity> queryable, PageToken<TMember> pageToken, int take, bool ascendingOrder)
        {
            this.encryptionService = encryptionService;
            this.queryable = queryable;
            this.pageToken = pageToken;
            this.take = take;
            this.ascendingOrder = ascendingOrder;
        }

        /// <summary>
        /// Each call replaces the previously stored filters rather than adding to them.
        /// </summary>
        public ProtectedPageBuilder<TEntity, TMember> WithAdditionalOrFilters(IList<Expression<Func<TEntity, bool>>> orFilters)
        {
            filters = orFilters;
            return this;
        }

        public ProtectedPageBuilder<TEntity, TMember> WithHashEvaluator(IHashEvaluator evaluator)
        {
            hashEvaluator = evaluator;
            return this;
        }

        public async Task<ProtectedPage<TEntity>> GetPage()
        {
            var page = await queryable.GetPage(pageToken, take, ascendingOrder, filters, hashEvaluator);
            return new ProtectedPage<TEntity>(page.Entities, Protect(page.NextPageToken), Protect(page.PrevPageToken));
        }

        /// <summary>
        /// A null token, meaning there is no neighbour page, stays null instead of being encrypted.
        /// </summary>
        private string Protect(PageToken<TMember> token) => token == null ? null : encryptionService.ProtectValue(token);
    }
}
