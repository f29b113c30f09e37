/*
 * Collects rule values into JSON arrays whose text is written item by item by JsonHelper. The
 * collection type decides whether duplicates stay, and IgnoreNulls decides whether null items are
 * kept. The Except methods give the items left after removing one value, or after removing every
 * item of another array.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace Kontur.Forms.PropertiesCollector.Common.Interoperability
{
    /// <summary>
    /// A JSON array built by the rules: JsonList keeps every item in order, JsonHashSet each
    /// distinct item once. With IgnoreNulls a null item is not added.
    /// </summary>
    public interface IJsonEnumerable : IEnumerable
    {
        void AddRange<T>(IEnumerable<T> items);
        IEnumerable<T> Except<T>(T item);
        IEnumerable<T> ExceptJsonEnumerable<T>(IJsonEnumerable items);
    }

    public abstract class JsonEnumerable<TCollection> : IJsonEnumerable where TCollection : ICollection<object>, new()
    {
        public readonly bool IgnoreNulls;
        /// <summary>
        /// Items are stored as object. In JsonHashSet, boxed values equal by Equals, such as two
        /// 5m, are therefore kept once.
        /// </summary>
        protected readonly TCollection items = new TCollection();

        protected JsonEnumerable(bool ignoreNulls) => IgnoreNulls = ignoreNulls;

        public int Count => items.Count;

        public void Add<T>(T item)
        {
            // When IgnoreNulls is false, a null is stored and written as null.
            if (IgnoreNulls && item == null)
                return;
            items.Add(item);
        }

        public void AddRange<T>(IEnumerable<T> range)
        {
            // A null range adds nothing.
            if (range == null)
                return;
            foreach (var item in range)
                Add(item);
        }

        /// <summary>
        /// This removes every item equal to item, not only the first. The result is lazy, so it
        /// reflects the items at the time it is enumerated.
        /// </summary>
        public IEnumerable<T> Except<T>(T item) => items.Where(x => !Equals(x, item)).Cast<T>();

        public IEnumerable<T> ExceptJsonEnumerable<T>(IJsonEnumerable other)
        {
            // The other array is copied to a list once. A null array removes nothing.
            var removed = other?.Cast<object>().ToList() ?? new List<object>();
            return items.Where(x => !removed.Contains(x)).Cast<T>();
        }

        public IEnumerator GetEnumerator() => items.GetEnumerator();

        public override string ToString()
        {
            var builder = new StringBuilder("[");
            // For example, the items 1, "a" and null are written as [1, "a", null].
            JsonHelper.WriteCommaSeparatedList(items.Select(JsonHelper.SerializeObject), builder);
            return builder.Append("]").ToString();
        }
    }

    public class JsonList : JsonEnumerable<List<object>>
    {
        public JsonList(bool ignoreNulls) : base(ignoreNulls)
        {
        }
    }

    public class JsonHashSet : JsonEnumerable<HashSet<object>>
    {
        public JsonHashSet(bool ignoreNulls) : base(ignoreNulls)
        {
        }
    }
}
