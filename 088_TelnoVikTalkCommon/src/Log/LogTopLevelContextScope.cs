/*
 * Opens a per-async-flow property context. Create stores a new LogTopLevelContext in an
 * AsyncLocal, where Context can reach it, and pushes it as a LogContext enricher. Dispose pops it
 * and clears the AsyncLocal, after which Context yields Dummy.
 */
using Serilog.Context;

namespace TelnoVik.Talk.Common.Log;

public class LogTopLevelContextScope : IDisposable
{
    public static LogTopLevelContext Context => _context.Value ?? LogTopLevelContext.Dummy;

    public static IDisposable Create(IEnumerable<(string, object)> nameValues)
    {
        var properties = new LogTopLevelContext(nameValues);
        // An AsyncLocal set inside an awaited async method is not seen by its caller, so Create
        // must run in the flow that reads Context.
        _context.Value = properties;
        return new LogTopLevelContextScope(LogContext.Push(properties));
    }

    public static IDisposable Create(params (string, object)[] nameValues)
    {
        return Create((IEnumerable<(string, object)>)nameValues);
    }

    public LogTopLevelContextScope(IDisposable topLevelContextDisposable)
    {
        _topLevelContextDisposable = topLevelContextDisposable;
    }

    public void Dispose()
    {
        _topLevelContextDisposable.Dispose();
        _context.Value = null;
    }

    private static readonly AsyncLocal<LogTopLevelContext> _context = new AsyncLocal<LogTopLevelContext>();
    private readonly IDisposable _topLevelContextDisposable;
}
