using System;
using NHibernate;
using RoboCore.V2.ObjectFactory;
using TelnoVik.LIT.KELite.Core.Service.NH;

namespace TelnoVik.LIT.KELite.Core.Service.Container
{
    /// <summary>A child container whose services share one NHibernate session; disposing it ends the session.</summary>
    public interface ISessionContainer : IDisposable
    {
        T Get<T>();
    }

    /// <summary>Hands out session containers.</summary>
    public interface ISessionContainerFactory
    {
        /// <summary>A container for reading: nothing its services change is written.</summary>
        ISessionContainer GetSessionContainer();

        /// <summary>
        /// A container whose work is written when it is disposed, in one transaction, and of which nothing is kept when
        /// the work fails. With inTransaction the transaction is open from the start (its reads see one state of the
        /// database); without it, no transaction is held while the work runs (it may wait on the network for long).
        /// </summary>
        ISessionContainer GetSessionCommitedContainer(bool inTransaction = true);
    }

    public class SessionContainerFactory : ISessionContainerFactory
    {
        private readonly RoboCore.V2.ObjectFactory.Container container;
        private readonly ISessionFactoryProvider sessionFactoryProvider;

        public SessionContainerFactory(RoboCore.V2.ObjectFactory.Container container, ISessionFactoryProvider sessionFactoryProvider)
        {
            this.container = container ?? throw new ArgumentNullException(nameof(container));
            this.sessionFactoryProvider = sessionFactoryProvider ?? throw new ArgumentNullException(nameof(sessionFactoryProvider));
        }

        public ISessionContainer GetSessionContainer() => new SessionContainer(container, sessionFactoryProvider.GetSessionFactory(), false, false);

        public ISessionContainer GetSessionCommitedContainer(bool inTransaction = true) =>
            new SessionContainer(container, sessionFactoryProvider.GetSessionFactory(), true, inTransaction);
    }

    /// <summary>
    /// The child container of one session. The session writes nothing until the container is disposed (its flush
    /// mode is manual), and a committed container then writes all of it in one transaction: when writing fails,
    /// the transaction is rolled back and nothing of the work is kept. (An exception of the work's own code passing
    /// through Dispose can't be seen there: the runtime, Mono's included, gives a disposing object no sign of it.)
    /// </summary>
    public class SessionContainer : ISessionContainer
    {
        private readonly RoboCore.V2.ObjectFactory.Container child;
        private readonly ISession session;
        private readonly bool commit;
        private ITransaction transaction;
        private bool disposed;

        public SessionContainer(RoboCore.V2.ObjectFactory.Container parent, ISessionFactory sessionFactory, bool commit, bool inTransaction)
        {
            if (parent == null) throw new ArgumentNullException(nameof(parent));
            this.commit = commit;
            session = sessionFactory.OpenSession();
            session.FlushMode = FlushMode.Manual;
            if (commit && inTransaction)
                transaction = session.BeginTransaction();
            child = parent.MakeChild();
            child.RegisterInstance(session);
            child.Register<INHibernateService>(c => new NHibernateService(c.Get<ISession>()));
            child.RegisterInstance<ISessionContainer>(this);
        }

        public T Get<T>()
        {
            if (disposed) throw new ObjectDisposedException(nameof(SessionContainer));
            return child.Get<T>();
        }

        public void Dispose()
        {
            if (disposed)
                return;
            disposed = true;
            try
            {
                if (commit)
                    Commit();
            }
            finally
            {
                child.Dispose();
                session.Dispose();
            }
        }

        private void Commit()
        {
            if (transaction == null)
                transaction = session.BeginTransaction();
            try
            {
                session.Flush();
                transaction.Commit();
            }
            catch
            {
                if (transaction.IsActive)
                    transaction.Rollback();
                throw;
            }
        }
    }
}
