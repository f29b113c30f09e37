/*
 * Gives access to persisted data through one NHibernate session that the caller owns and keeps
 * open. Get, GetAll, SaveOrUpdate, Delete and Flush pass straight through to the session. Select
 * and SelectCount have HqlConditionBuilder turn the condition into HQL on a root alias and bind
 * its values as parameters. Find queries each mapped concrete docflow class of the requested kind
 * on its own, then merges the results. A static cache of each class's kind is shared by every
 * instance and every session.
 */
using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using NHibernate;
using NHibernate.Loader.Custom;
using TelnoVik.LIT.KELite.Core.Data;
using TelnoVik.LIT.KELite.Core.Data.DocumentCirculations;
using TelnoVik.LIT.KELite.Core.Service.NHibernateTools;

namespace TelnoVik.LIT.KELite.Core.Service.NH
{
    /// <summary>
    /// <see cref="INHibernateService"/> over one open session. The query builder's conditions become HQL whose
    /// values are parameters.
    /// </summary>
    public class NHibernateService : INHibernateService
    {
        /// <summary>
        /// Each class's kind is worked out once per process, by creating an instance in KindOf, and
        /// then read from this cache.
        /// </summary>
        private static readonly ConcurrentDictionary<Type, DCType> dcTypesOfClasses = new ConcurrentDictionary<Type, DCType>();

        public NHibernateService(ISession session)
        {
            Session = session ?? throw new ArgumentNullException(nameof(session));
        }

        public ISession Session { get; }

        public T Get<T>(object id) where T : class => Session.Get<T>(id);

        /// <summary>
        /// A criteria query on a type also returns the rows of its mapped subclasses.
        /// </summary>
        public IList<T> GetAll<T>() where T : class => Session.CreateCriteria(typeof(T)).List<T>();

        public void SaveOrUpdate(object entity) => Session.SaveOrUpdate(entity);

        public void Delete(object entity) => Session.Delete(entity);

        public void Flush() => Session.Flush();

        public List<T> Select<T>(Field[] selectFields, Type persistentObjectType, DbExpression whereExpression, bool distinct)
        {
            var rows = CreateSelect(selectFields, persistentObjectType, whereExpression, distinct, false).List();
            return rows.Cast<T>().ToList();
        }

        public long SelectCount(Field[] selectFields, Type persistentObjectType, DbExpression whereExpression, bool distinct)
        {
            if (selectFields == null || selectFields.Length != 1)
                return CreateSelect(selectFields, persistentObjectType, whereExpression, distinct, false).List().Count;
            // With exactly one field the database counts it with count(). Convert.ToInt64 accepts
            // whatever numeric type the result has.
            return Convert.ToInt64(CreateSelect(selectFields, persistentObjectType, whereExpression, distinct, true).UniqueResult());
        }

        public IList<Guid> Find(DCType dcType, int maxResults, DbExpression expression)
        {
            var found = new List<Tuple<Guid, DateTime>>();
            foreach (var dcClass in DCClassesOf(dcType))
            {
                var builder = new HqlConditionBuilder(dcClass, IsEntity);
                string condition;
                try
                {
                    // The condition is built against each class separately, because different
                    // kinds may map different fields.
                    condition = builder.Build(expression);
                }
                catch (UnrelatedFieldException)
                {
                    // A class of the kind without the condition's fields has no docflows that meet it.
                    continue;
                }
                var root = HqlConditionBuilder.RootAlias;
                var query = Session.CreateQuery($"select {root}.Id, {root}.CreateTime from {dcClass.FullName} {root} where {condition} order by {root}.CreateTime desc");
                SetParameters(query, builder);
                // A maxResults of zero or less means no limit.
                if (maxResults > 0)
                    query.SetMaxResults(maxResults);
                // HQL queries are polymorphic, so a docflow whose class derives from another
                // concrete class comes back from both queries.
                found.AddRange(query.List<object[]>().Select(row => Tuple.Create((Guid)row[0], (DateTime)row[1])));
            }
            // The rows are merged across classes, sorted by creation time with the latest first,
            // and duplicate ids are removed. Each class was capped on its own, so with maxResults
            // 10 and two classes up to 20 rows arrive here, and the final Take keeps 10.
            var latestFirst = found.OrderByDescending(item => item.Item2).Select(item => item.Item1).Distinct();
            return (maxResults > 0 ? latestFirst.Take(maxResults) : latestFirst).ToList();
        }

        public IList ExecuteSqlQuery(string sqlQuery, ScalarReturn[] scalars) => ExecuteSqlQuery(sqlQuery, scalars, false);

        public IList ExecuteSqlQuery(string sqlQuery, ScalarReturn[] scalars, bool flushBefore)
        {
            if (flushBefore)
                Session.Flush();
            var query = Session.CreateSQLQuery(sqlQuery);
            // A null scalars array adds no scalars.
            foreach (var scalar in scalars ?? new ScalarReturn[0])
                query.AddScalar(scalar.ColumnAlias, scalar.Type);
            return query.List();
        }

        private IQuery CreateSelect(Field[] selectFields, Type persistentObjectType, DbExpression whereExpression, bool distinct, bool count)
        {
            if (selectFields == null || selectFields.Length == 0)
                throw new ArgumentException("Не заданы поля выборки", nameof(selectFields));
            var builder = new HqlConditionBuilder(persistentObjectType, IsEntity);
            var condition = builder.Build(whereExpression);
            // Each field becomes its path on the root alias, and several paths are joined with
            // commas.
            var paths = string.Join(", ", selectFields.Select(builder.PathOnRoot));
            var distinctWord = distinct ? "distinct " : "";
            // For example, with one field, distinct set and count asked, this gives
            // "count(distinct P)", where P is that field's path. Without count it gives "distinct
            // P".
            var selected = count ? "count(" + distinctWord + paths + ")" : distinctWord + paths;
            // The class's full name keeps the HQL entity name unambiguous.
            var query = Session.CreateQuery($"select {selected} from {persistentObjectType.FullName} {HqlConditionBuilder.RootAlias} where {condition}");
            SetParameters(query, builder);
            return query;
        }

        private static void SetParameters(IQuery query, HqlConditionBuilder builder)
        {
            foreach (var parameter in builder.Parameters)
            {
                // Array values are bound as parameter lists, and any other value as a single
                // parameter.
                if (parameter.Value is object[] list)
                    query.SetParameterList(parameter.Key, list);
                else
                    query.SetParameter(parameter.Key, parameter.Value);
            }
        }

        /// <summary>
        /// The builder uses this to tell mapped entities, which it reaches through references, from
        /// plain values.
        /// </summary>
        private bool IsEntity(Type type) => Session.SessionFactory.GetClassMetadata(type) != null;

        /// <summary>The mapped docflow classes whose kind is the given one.</summary>
        private IEnumerable<Type> DCClassesOf(DCType dcType) =>
            Session.SessionFactory.GetAllClassMetadata().Values
                   .Select(metadata => metadata.MappedClass)
                   .Where(type => typeof(DC).IsAssignableFrom(type) && !type.IsAbstract)
                   .Where(type => dcTypesOfClasses.GetOrAdd(type, KindOf) == dcType)
                   .ToList();

        /// <summary>
        /// Needs a parameterless constructor (which may be non-public) on every docflow class; that
        /// constructor runs once per class, because the result is cached.
        /// </summary>
        private static DCType KindOf(Type dcClass) => ((DC)Activator.CreateInstance(dcClass, true)).DCType;
    }
}
