/*
 * Turns a client's page-token string into a PageToken for a given sort member, and hands page
 * reads to a ProtectedPageBuilder that shares this service's encryption service. CreatePageToken
 * comes first to get the token; GetPage or CreatePageBuilder then runs the query with it. The
 * builder encrypts the neighbour tokens on the way out, so the strings it returns are the ones
 * UnprotectValue reads back here.
 */
using System;
using System.Linq;
using System.Linq.Expressions;
using System.Threading.Tasks;

using Backyard.Data;

using TelnoVik.Talk.Common.Encryption;
using TelnoVik.Talk.Common.Exceptions;
using TelnoVik.Talk.Common.Helpers;

namespace TelnoVik.Talk.Common.Pagination
{
    /// <summary>
    /// Page tokens travel to clients encrypted by IEncryptionService; a token that cannot be read or
    /// belongs to another sort member is a bad request.
    /// </summary>
    public class PaginationService<TEntity> : IPaginationService<TEntity>
        where TEntity : IHasPrimaryKey<string>
    {
        private readonly IEncryptionService encryptionService;

        public PaginationService(IEncryptionService encryptionService)
        {
            this.encryptionService = encryptionService;
        }

        public PageToken<TMember> CreatePageToken<TMember>(string pageTokenStr, Expression<Func<TEntity, TMember>> memberSelector, bool memberIsUnique)
        {
            var memberName = ExpressionHelper.GetMemberName(memberSelector);
            // A null or empty string means the first page: a token with no position, holding only
            // the member name and the uniqueness flag.
            if (string.IsNullOrEmpty(pageTokenStr))
                return PageToken<TMember>.CreateFirst(memberName, memberIsUnique);

            var pageToken = encryptionService.UnprotectValue<PageToken<TMember>>(pageTokenStr);
            // The uniqueness flag must match as well, so a token made for the same member with a
            // different uniqueness setting is refused.
            if (pageToken == null || pageToken.MemberName != memberName || pageToken.MemberIsUnique != memberIsUnique)
                throw new BadRequestException(ErrorCodes.ErrorCodes.Common.InvalidPageToken, "Невалидный pageToken");
            return pageToken;
        }

        public Task<ProtectedPage<TEntity>> GetPage<TMember>(IQueryable<TEntity> queryable, PageToken<TMember> pageToken, int take, bool ascendingOrder)
        {
            return CreatePageBuilder(queryable, pageToken, take, ascendingOrder).GetPage();
        }

        public ProtectedPageBuilder<TEntity, TMember> CreatePageBuilder<TMember>(IQueryable<TEntity> queryable, PageToken<TMember> pageToken, int take, bool ascendingOrder)
        {
            return new ProtectedPageBuilder<TEntity, TMember>(encryptionService, queryable, pageToken, take, ascendingOrder);
        }
    }
}
