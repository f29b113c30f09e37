/*
 * Declares helper contracts: delegates that lazily produce a value or invoke a method on a target,
 * interfaces exposing the object behind a wrapping IList or IDictionary, and enums for parse
 * outcomes and time zone kinds.
 */
using System.Collections;

namespace Newtonsoft.Json.Utilities
{
    internal delegate T ValueFactory<T>();

    internal interface IWrappedCollection : IList
    {
        object UnderlyingCollection { get; }
    }

    internal interface IWrappedDictionary : IDictionary
    {
        object UnderlyingDictionary { get; }
    }

    internal delegate TResult MethodCall<T, TResult>(T target, params object[] args);

    internal enum ParseResult
    {
        None = 0,
        Success = 1,
        Overflow = 2,
        Invalid = 3,
    }

    internal enum TimeZoneKind
    {
        Unspecified = 0,
        Utc = 1,
        LocalWestOfUtc = 2,
        LocalEastOfUtc = 3,
    }
}
