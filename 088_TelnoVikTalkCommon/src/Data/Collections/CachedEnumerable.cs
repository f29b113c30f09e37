/*
 * Wraps a sequence so its source is read at most once: items are pulled lazily into a shared
 * buffer, and later enumerations replay the buffer before pulling more.
 */
using System.Collections;
using System.Collections.Generic;

namespace TelnoVik.Talk.Common.Data.Collections;

public class CachedEnumerable<T> : IEnumerable<T>
{
    public CachedEnumerable(IEnumerator<T> enumerator)
    {
        _impl = CachedImpl(enumerator, new List<T>());
    }

    public CachedEnumerable(IEnumerable<T> enumerable)
        : this(enumerable.GetEnumerator())
    {
    }

    public IEnumerator<T> GetEnumerator() => _impl.GetEnumerator();

    IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();

    /// <summary>
    /// Each GetEnumerator call starts a new iterator with its own position over the same source and
    /// buffer. A source item is read only when a position reaches the end of the buffer.
    /// </summary>
    private static IEnumerable<T> CachedImpl(IEnumerator<T> source, List<T> buffer)
    {
        var pos = 0;
        for (;;)
        {
            if (pos == buffer.Count)
            {
                if (source.MoveNext())
                    buffer.Add(source.Current);
                else
                    yield break;
            }

            yield return buffer[pos++];
        }
    }

    private readonly IEnumerable<T> _impl;
}
