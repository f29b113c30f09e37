/*
 * Declares enums that steer loading and merging of JSON token trees, plus IJEnumerable, a token
 * sequence whose indexer returns the tokens found under a key.
 */
using System;
using System.Collections.Generic;

namespace Newtonsoft.Json.Linq
{
    internal enum ExtensionLoadMode
    {
        Ignore = 0,
        Load = 1,
    }

    internal enum DuplicatePropertyHandling
    {
        Replace = 0,
        Ignore = 1,
        Error = 2,
    }

    /// <summary>
    /// Because T is covariant, a sequence of any JToken subtype can be passed where
    /// IJEnumerable&lt;JToken&gt; is expected.
    /// </summary>
    internal interface IJEnumerable<out T> : IEnumerable<T> where T : JToken
    {
        IJEnumerable<JToken> this[object key] { get; }
    }

    internal enum ContainerLoadMode
    {
        Ignore = 0,
        Load = 1,
    }

    internal enum MergeArrayHandling
    {
        Concat = 0,
        Union = 1,
        Replace = 2,
        Merge = 3,
    }

    [Flags]
    internal enum MergeNullValueHandling
    {
        Ignore = 0,
        Merge = 1,
    }
}
