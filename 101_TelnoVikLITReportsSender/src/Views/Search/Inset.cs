/*
 * Builds a tree of named status groups and flattens it into a dictionary that maps indented
 * display names to status sets. The Descriptor overloads create leaves holding statuses and groups
 * whose statuses are the union of their children's. RootDescriptor wraps the top level without
 * adding an entry of its own. Build walks the tree depth-first, emitting each node that has
 * statuses with two spaces of indent per emitted ancestor.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

using TelnoVik.LIT.KELite.Tools.Extensions;

namespace TelnoVik.LIT.ReportsSender.Views.Search
{
    using JetBrains.Annotations;

    internal static class Inset
    {
        /// <summary>
        /// The root has an empty name and no statuses, so Build skips it and its children start at
        /// depth 0.
        /// </summary>
        [NotNull]
        public static StatusFilterDescriptor<TStatus> RootDescriptor<TStatus>([NotNull] params StatusFilterDescriptor<TStatus>[] statusFilterDescriptors)
        {
            return new StatusFilterDescriptor<TStatus>(string.Empty, Enumerable.Empty<TStatus>(), statusFilterDescriptors);
        }

        /// <summary>
        /// Duplicate statuses collapse, because the constructor stores them in a HashSet.
        /// </summary>
        [NotNull]
        public static StatusFilterDescriptor<TStatus> Descriptor<TStatus>([NotNull] string nameInset, [NotNull] params TStatus[] statuses)
        {
            return new StatusFilterDescriptor<TStatus>(nameInset, statuses, new StatusFilterDescriptor<TStatus>[0]);
        }

        [NotNull]
        public static StatusFilterDescriptor<TStatus> Descriptor<TStatus>([NotNull] string nameInset, [NotNull] params StatusFilterDescriptor<TStatus>[] statusFilterDescriptors)
        {
            // SelectMany is lazy, but the constructor copies it into a HashSet right away, so
            // later changes to the children's sets are not seen here.
            var aggregatedStatuses = statusFilterDescriptors.SelectMany(e => e.Statuses);
            return new StatusFilterDescriptor<TStatus>(nameInset, aggregatedStatuses, statusFilterDescriptors);
        }

        internal class StatusFilterDescriptor<TStatus>
        {
            public StatusFilterDescriptor([NotNull] string name, [NotNull] IEnumerable<TStatus> statuses, [NotNull] StatusFilterDescriptor<TStatus>[] children)
            {
                if(name == null)
                    throw new ArgumentNullException("name");
                if(statuses == null)
                    throw new ArgumentNullException("statuses");
                if(children == null)
                    throw new ArgumentNullException("children");
                this.name = name;
                this.children = children;
                Statuses = new HashSet<TStatus>(statuses);
            }

            /// <summary>
            /// Adding two emitted nodes whose indented names are equal throws, because
            /// Dictionary.Add rejects duplicate keys. The values are the nodes' own Statuses sets,
            /// not copies.
            /// </summary>
            [NotNull]
            public Dictionary<string, HashSet<TStatus>> Build()
            {
                var statusesAggregatedDictionary = new Dictionary<string, HashSet<TStatus>>();
                AggregateStatuses(0, statusesAggregatedDictionary);
                return statusesAggregatedDictionary;
            }

            [NotNull]
            public HashSet<TStatus> Statuses { get; private set; }

            private void AggregateStatuses(int depth, [NotNull] IDictionary<string, HashSet<TStatus>> statusesAggregatedDictionary)
            {
                // A node with no statuses gets no entry and adds no indent level. Its children
                // then appear at the node's own depth.
                if(!Statuses.IsEmpty())
                {
                    AddThisDescriptor(statusesAggregatedDictionary, depth);
                    ++depth;
                }
                foreach(var child in children)
                    child.AggregateStatuses(depth, statusesAggregatedDictionary);
            }

            private void AddThisDescriptor(IDictionary<string, HashSet<TStatus>> statusesAggregatedDictionary, int depth)
            {
                statusesAggregatedDictionary.Add(GetIndentedName(depth), Statuses);
            }

            /// <summary>
            /// For example, count 2 gives four spaces before the name.
            /// </summary>
            private string GetIndentedName(int count)
            {
                var stringBuilder = new StringBuilder(count * spacesInIndentation + name.Length);
                stringBuilder.Append(' ', count * spacesInIndentation);
                stringBuilder.Append(name);
                return stringBuilder.ToString();
            }

            private readonly string name;
            private readonly StatusFilterDescriptor<TStatus>[] children;
            private const int spacesInIndentation = 2;
        }
    }
}
