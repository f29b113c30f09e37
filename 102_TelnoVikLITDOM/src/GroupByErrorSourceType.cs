/*
 * Splits an error log into the Error and Warning levels, then by the exact runtime type of each
 * error's source. GroupByLevelSet drops duplicate errors within a level. GroupByLevel builds one
 * group per type in ErrorSource.AllTypes and adds their sizes into Count. GroupBySourceType is a
 * plain enumerable over one group's errors.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace TelnoVik.LIT.DOM
{
    public class GroupByLevel
    {
        private readonly Dictionary<Type, GroupBySourceType> dictionary = new Dictionary<Type, GroupBySourceType>();

        public GroupByLevel(ErrorLevel errorLevel, ICollection<Error> errors)
        {
            ErrorLevel = errorLevel;
            // Every listed type gets an entry even when empty, so the indexer works for all of
            // them. Errors whose source type is not listed fall into no group and are not counted.
            foreach (var errorSourceType in ErrorSource.AllTypes)
                dictionary.Add(errorSourceType, CreateErrorSourceGroup(errorSourceType, errors));
        }

        public ErrorLevel ErrorLevel { get; }

        public GroupBySourceType this[Type errorSourceType] => dictionary[errorSourceType];

        public int Count { get; private set; }

        private GroupBySourceType CreateErrorSourceGroup(Type errorSourceType, IEnumerable<Error> errors)
        {
            // Exact type match: an error whose source is a subclass is grouped only under that
            // subclass, never under its base type.
            var errorsForSpecifiedErrorSource =
                new List<Error>(errors.Where(e => e.Source.GetType() == errorSourceType));
            Count += errorsForSpecifiedErrorSource.Count;
            return new GroupBySourceType(errorSourceType, errorsForSpecifiedErrorSource);
        }
    }

    public class GroupByLevelSet
    {
        private readonly Dictionary<ErrorLevel, GroupByLevel> dictionary = new Dictionary<ErrorLevel, GroupByLevel>();

        public GroupByLevelSet(ErrorLog errorLog)
        {
            // Only these two levels are stored, so the indexer throws KeyNotFoundException for any
            // other level.
            dictionary[ErrorLevel.Error] = CreateGroupByLevel(ErrorLevel.Error, errorLog);
            dictionary[ErrorLevel.Warning] = CreateGroupByLevel(ErrorLevel.Warning, errorLog);
        }

        public GroupByLevel this[ErrorLevel errorLevel] => dictionary[errorLevel];

        private GroupByLevel CreateGroupByLevel(ErrorLevel errorLevel, ErrorLog errorLog)
        {
            var errorsForSpecifiedLevel =
                new List<Error>(errorLog.FindAll(e => e.Level == errorLevel).Distinct());
            return new GroupByLevel(errorLevel, errorsForSpecifiedLevel);
        }
    }

    public class GroupBySourceType : IEnumerable
    {
        private readonly ArrayList errors;

        public GroupBySourceType(Type errorSourceType, IEnumerable errors)
        {
            ErrorSourceType = errorSourceType;
            this.errors = new ArrayList();
            foreach (Error error in errors)
                this.errors.Add(error);
        }

        public Type ErrorSourceType { get; }

        public IEnumerator GetEnumerator()
        {
            return errors.GetEnumerator();
        }
    }
}
