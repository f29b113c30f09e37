using System;
using System.Collections;
using System.Collections.Generic;
using NHibernate;
using NHibernate.Loader.Custom;
using TelnoVik.LIT.KELite.Core.Data.DocumentCirculations;
using TelnoVik.LIT.KELite.Core.Service.NHibernateTools;

namespace TelnoVik.LIT.KELite.Core.Service.NH
{
    /// <summary>
    /// The persisted data through one NHibernate session: entities by id, saving and deleting, the query builder's
    /// selects, and SQL given as it is. A session container hands out one that shares its session.
    /// </summary>
    public interface INHibernateService
    {
        ISession Session { get; }

        /// <summary>The entity with the id; null when there is none.</summary>
        T Get<T>(object id) where T : class;
        IList<T> GetAll<T>() where T : class;
        void SaveOrUpdate(object entity);
        void Delete(object entity);
        /// <summary>Writes the session's pending changes to the database.</summary>
        void Flush();

        /// <summary>The values of the fields of the rows of the persisted class that meet the condition: one value a row for one field, an object[] for several.</summary>
        List<T> Select<T>(Field[] selectFields, Type persistentObjectType, DbExpression whereExpression, bool distinct);
        /// <summary>How many rows (with distinct field values, when asked) of the persisted class meet the condition.</summary>
        long SelectCount(Field[] selectFields, Type persistentObjectType, DbExpression whereExpression, bool distinct);
        /// <summary>The ids of at most maxResults docflows of the kind that meet the condition, the latest first.</summary>
        IList<Guid> Find(DCType dcType, int maxResults, DbExpression expression);

        /// <summary>Runs the SQL as it is and returns its rows: the one scalar of each row, or an object[] of the scalars.</summary>
        IList ExecuteSqlQuery(string sqlQuery, ScalarReturn[] scalars);
        /// <summary>The same, writing the session's pending changes first when flushBefore is set, so the SQL sees them.</summary>
        IList ExecuteSqlQuery(string sqlQuery, ScalarReturn[] scalars, bool flushBefore);
    }
}
