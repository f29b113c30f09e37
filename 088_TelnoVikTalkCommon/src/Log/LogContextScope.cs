/*
 * Pushes a set of named properties onto Serilog's LogContext and pops them all when disposed. Null
 * values and empty strings are skipped, and more properties can be chained in with Add while the
 * scope is open.
 */
using Serilog.Context;

namespace TelnoVik.Talk.Common.Log;

public class LogContextScope : IDisposable
{
    private readonly List<IDisposable> _disposables = [];

    private LogContextScope(params (string, object)[] nameValues)
    {
        Add(nameValues);
    }

    public void Dispose()
    {
        // LogContext is a stack, so pushes are undone last-first; the list itself is reversed in
        // place.
        _disposables.Reverse();
        foreach (var d in _disposables)
            d.Dispose();
    }

    public LogContextScope Add(params (string name, object value)[] nameValues)
    {
        foreach (var (name, value) in nameValues)
            Add(name, value);
        return this;
    }

    public LogContextScope Add(string name, object value)
    {
        if (value == null || value is string { Length: 0 })
            return this;

        var disposable = LogContext.PushProperty(name, value);
        _disposables.Add(disposable);
        return this;
    }

    public static LogContextScope Create(params (string, object)[] nameValues)
    {
        return new LogContextScope(nameValues);
    }

    public static LogContextScope Create(string name, object value)
    {
        return new LogContextScope((name, value));
    }

    public static LogContextScope Create(IEnumerable<(string, object)> nameValues)
    {
        return Create(nameValues.ToArray());
    }

    /// <summary>
    /// The result is typed as IDisposable, so Add cannot be chained on it.
    /// </summary>
    public static IDisposable Create(IDictionary<string, object> nameValues)
    {
        return Create(nameValues.Select(x => (x.Key, x.Value)));
    }
}
