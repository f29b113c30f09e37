using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace TelnoVik.LIT.KELite.Core.Service.NHibernateTools
{
    /// <summary>
    /// Turns a <see cref="DbExpression"/> into an HQL condition on one root entity (alias <see cref="RootAlias"/>),
    /// with every value a named parameter. A field of the root's own class (or of a class it derives from) is read
    /// from the root; a field of another persisted class is reached through the entity references between them
    /// (a subclass of the root, an entity the root refers to, an entity that refers to the root, one step further
    /// through a referred entity), as a sub-select on the ids.
    /// </summary>
    public class HqlConditionBuilder
    {
        public const string RootAlias = "root";

        private readonly Type rootType;
        private readonly Func<Type, bool> isEntity;
        private readonly Dictionary<string, object> parameters = new Dictionary<string, object>();
        private int subqueryCount;

        public HqlConditionBuilder(Type rootType, Func<Type, bool> isEntity)
        {
            this.rootType = rootType ?? throw new ArgumentNullException(nameof(rootType));
            this.isEntity = isEntity ?? throw new ArgumentNullException(nameof(isEntity));
        }

        /// <summary>Parameter name to value; a value that is an object[] is a list parameter.</summary>
        public IReadOnlyDictionary<string, object> Parameters => parameters;

        public string Build(DbExpression expression) => (expression ?? DbExpression.True).ToCondition(this);

        /// <summary>The path of the field's property on the root, for a field of the root's own class.</summary>
        public string PathOnRoot(Field field)
        {
            if (!field.TableType.IsAssignableFrom(rootType))
                throw new ArgumentException($"Поле {field} не принадлежит классу {rootType.Name}");
            return RootAlias + "." + field.Name;
        }

        internal string Compare(Field field, SqlOperator sqlOperator, object value, ScalarSqlFunction function) =>
            OnField(field, path => CompareOnPath(field, function == null ? path : function.Apply(path), sqlOperator, value));

        internal string IsEmpty(Field field, object emptyValue) =>
            OnField(field, path => emptyValue == null
                                       ? path + " is null"
                                       : "(" + path + " is null or " + path + " = " + AddParameter(Convert(field, emptyValue)) + ")");

        private string CompareOnPath(Field field, string path, SqlOperator sqlOperator, object value)
        {
            switch (sqlOperator)
            {
            case SqlOperator.Inset:
            case SqlOperator.NonInset:
                return InSet(field, path, value, sqlOperator == SqlOperator.NonInset);
            case SqlOperator.Equals:
                return value == null ? path + " is null" : path + " = " + AddParameter(Convert(field, value));
            case SqlOperator.NotEquals:
                return value == null ? path + " is not null" : "(" + path + " <> " + AddParameter(Convert(field, value)) + " or " + path + " is null)";
            case SqlOperator.GreaterThan:
                return path + " > " + AddParameter(Convert(field, value));
            case SqlOperator.GreaterThanOrEqual:
                return path + " >= " + AddParameter(Convert(field, value));
            case SqlOperator.LessThan:
                return path + " < " + AddParameter(Convert(field, value));
            case SqlOperator.LessThanOrEqual:
                return path + " <= " + AddParameter(Convert(field, value));
            case SqlOperator.Like:
                return AsText(field, path) + " like " + AddParameter(System.Convert.ToString(value));
            case SqlOperator.NotLike:
                return "(" + AsText(field, path) + " not like " + AddParameter(System.Convert.ToString(value)) + " or " + path + " is null)";
            case SqlOperator.Contains:
                return AsText(field, path) + " like " + AddParameter("%" + value + "%");
            case SqlOperator.NotContains:
                return "(" + AsText(field, path) + " not like " + AddParameter("%" + value + "%") + " or " + path + " is null)";
            default:
                throw new ArgumentOutOfRangeException(nameof(sqlOperator), sqlOperator, null);
            }
        }

        private string InSet(Field field, string path, object value, bool negated)
        {
            var values = value is IEnumerable enumerable && !(value is string)
                             ? enumerable.Cast<object>().Select(item => Convert(field, item)).ToArray()
                             : new[] {Convert(field, value)};
            if (values.Length == 0)
                return negated ? "1=1" : "1=0";
            var list = "(" + AddParameter(values) + ")";
            return negated ? "(" + path + " not in " + list + " or " + path + " is null)" : path + " in " + list;
        }

        /// <summary>Text comparisons on a field that holds no text (an id, a number) compare its text form.</summary>
        private static string AsText(Field field, string path) => field.ValueType == typeof(string) ? path : "str(" + path + ")";

        /// <summary>Enum values are stored as their numbers where the field holds a number.</summary>
        private static object Convert(Field field, object value)
        {
            if (value is Enum && field.ValueType != value.GetType() && !field.ValueType.IsEnum)
                return System.Convert.ChangeType(value, Enum.GetUnderlyingType(value.GetType()));
            return value;
        }

        private string AddParameter(object value)
        {
            var name = "p" + parameters.Count;
            parameters.Add(name, value);
            return ":" + name;
        }

        private string OnField(Field field, Func<string, string> condition)
        {
            if (field.TableType.IsAssignableFrom(rootType))
                return condition(RootAlias + "." + field.Name);

            var alias = "f" + subqueryCount++;
            var link = FindLink(rootType, field.TableType, 2);
            if (link == null)
                throw new UnrelatedFieldException(field, rootType);
            return RootAlias + link.RootPath + " in (select " + alias + link.FieldPath + " from " + field.TableType.FullName + " " + alias +
                   " where " + condition(alias + "." + field.Name) + ")";
        }

        private class Link
        {
            public Link(string rootPath, string fieldPath)
            {
                RootPath = rootPath;
                FieldPath = fieldPath;
            }

            /// <summary>From the root alias to the id that the field's entity is matched on.</summary>
            public string RootPath { get; }

            /// <summary>From the field's alias to the same id.</summary>
            public string FieldPath { get; }
        }

        private Link FindLink(Type from, Type to, int depth)
        {
            if (from.IsAssignableFrom(to))
                return new Link(".Id", ".Id");
            var reference = EntityProperties(from).FirstOrDefault(property => Related(property.PropertyType, to));
            if (reference != null)
                return new Link("." + reference.Name + ".Id", ".Id");
            var back = EntityProperties(to).FirstOrDefault(property => Related(property.PropertyType, from));
            if (back != null)
                return new Link(".Id", "." + back.Name + ".Id");
            if (depth <= 1)
                return null;
            foreach (var property in EntityProperties(from))
            {
                var further = FindLink(property.PropertyType, to, depth - 1);
                if (further != null && further.RootPath != ".Id")
                    return new Link("." + property.Name + further.RootPath, further.FieldPath);
            }
            return null;
        }

        private static bool Related(Type a, Type b) => a.IsAssignableFrom(b) || b.IsAssignableFrom(a);

        private IEnumerable<PropertyInfo> EntityProperties(Type type) =>
            type.GetProperties(BindingFlags.Public | BindingFlags.Instance)
                .Where(property => property.PropertyType.IsClass && property.PropertyType != typeof(string) && isEntity(property.PropertyType));
    }

    /// <summary>A condition names a field of a class that the queried class is not linked with.</summary>
    public class UnrelatedFieldException : ArgumentException
    {
        public UnrelatedFieldException(Field field, Type rootType)
            : base($"Поле {field} не связано с классом {rootType.Name}")
        {
        }
    }
}
