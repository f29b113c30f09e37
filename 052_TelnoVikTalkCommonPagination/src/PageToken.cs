using System;
using System.Linq.Expressions;
using System.Text.Json.Serialization;

using Backyard.Data;

namespace TelnoVik.Talk.Common.Pagination
{
    /// <summary>
    /// Position of a keyset page: the sort member, the last seen value and Id, the direction and the
    /// hash (Version) of the query the token belongs to. A first-page token has no position.
    /// </summary>
    public class PageToken<TMember>
    {
        public string MemberName { get; set; }
        public bool MemberIsUnique { get; set; }
        public bool IsFirst { get; set; }
        public bool IsPrev { get; set; }
        public string Version { get; set; }
        public TMember LastValue { get; set; }
        public string LastObjectId { get; set; }

        /// <summary>
        /// Paging forwards, the first page included.
        /// </summary>
        [JsonIgnore]
        public bool IsNext => !IsPrev;

        public static PageToken<TMember> CreateFirst(string memberName, bool memberIsUnique)
        {
            return new PageToken<TMember> { MemberName = memberName, MemberIsUnique = memberIsUnique, IsFirst = true };
        }

        /// <summary>
        /// Token for the page after (or, with isPrev, before) the given entity; null when there is no
        /// entity to start from.
        /// </summary>
        public static PageToken<TMember> CreateNext<TEntity>(TEntity entity, Expression<Func<TEntity, TMember>> memberSelector, bool memberIsUnique, string version, bool isPrev)
            where TEntity : IHasPrimaryKey<string>
        {
            if (entity == null)
                return null;
            return new PageToken<TMember>
                {
                    MemberName = Helpers.ExpressionHelper.GetMemberName(memberSelector),
                    MemberIsUnique = memberIsUnique,
                    IsPrev = isPrev,
                    Version = version,
                    LastValue = memberSelector.Compile()(entity),
                    LastObjectId = entity.Id
                };
        }
    }
}
