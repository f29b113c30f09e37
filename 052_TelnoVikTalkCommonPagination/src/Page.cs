using System.Collections.Generic;

namespace TelnoVik.Talk.Common.Pagination
{
    /// <summary>
    /// One page of entities with the tokens of its neighbours (null where there is none).
    /// </summary>
    public class Page<TEntity, TMember>
    {
        public Page(IReadOnlyList<TEntity> entities, PageToken<TMember> nextPageToken, PageToken<TMember> prevPageToken)
        {
            Entities = entities;
            NextPageToken = nextPageToken;
            PrevPageToken = prevPageToken;
        }

        public IReadOnlyList<TEntity> Entities { get; }
        public PageToken<TMember> NextPageToken { get; }
        public PageToken<TMember> PrevPageToken { get; }
    }
}
