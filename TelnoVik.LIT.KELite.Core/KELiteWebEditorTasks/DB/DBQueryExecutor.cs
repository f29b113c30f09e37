using System;
using TelnoVik.LIT.KELite.Core.Service.Container;

namespace TelnoVik.LIT.KELite.Core.KELiteWebEditorTasks.DB
{
    /// <summary>Runs work on a session-bound service in a transaction of its own.</summary>
    public interface IDBQueryExecutor
    {
        /// <summary>Runs the action on the service of a committed session container; its changes are written when it ends.</summary>
        void ExecuteInTransaction<TService>(Action<TService> action);
    }

    public class DBQueryExecutor : IDBQueryExecutor
    {
        private readonly ISessionContainerFactory sessionContainerFactory;

        public DBQueryExecutor(ISessionContainerFactory sessionContainerFactory)
        {
            this.sessionContainerFactory = sessionContainerFactory ?? throw new ArgumentNullException(nameof(sessionContainerFactory));
        }

        public void ExecuteInTransaction<TService>(Action<TService> action)
        {
            if (action == null) throw new ArgumentNullException(nameof(action));
            using (var container = sessionContainerFactory.GetSessionCommitedContainer())
                action(container.Get<TService>());
        }
    }
}
