using System.Collections.Generic;

namespace TelnoVik.Talk.Common.Pagination
{
    /// <summary>
    /// A page as handed to clients: the neighbour tokens are encrypted strings (null where there is
    /// none).
    /// </summary>
    public class ProtectedPage<TEntity>
    {
        public ProtectedPage(IReadOnlyList<TEntity> entities, string nextPageToken, string prevPageToken)
        {
            Entities = entities;
            NextPageToken = nextPageToken;
            PrevPageToken = prevPageToken;
        }

        public IReadOnlyList<TEntity> Entities { get; }
        public string NextPageToken { get; }
        public string PrevPageToken { get; }
    }
}
