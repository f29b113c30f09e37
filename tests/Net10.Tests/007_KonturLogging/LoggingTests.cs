/*
 * Checks the log wrappers against RecordingLog targets built with DispatchProxy, where each target
 * records every call it receives as the method name and its arguments.
 */
using System.Reflection;
using Kontur.Logging;
using Xunit;

namespace Tests.KonturLogging;

public class LoggingTests
{
    public class RecordingLog : DispatchProxy
    {
        public List<string> Lines { get; } = new();

        protected override object Invoke(MethodInfo targetMethod, object[] args)
        {
            // Every Is...Enabled getter answers true, so any filtering seen in a test comes from
            // the wrapper, not the target; setters are not recorded.
            if (targetMethod.Name.StartsWith("get_Is"))
                return true;
            if (!targetMethod.Name.StartsWith("set_"))
                Lines.Add(targetMethod.Name + ":" + string.Join("|", args.Select(a => a?.ToString())));
            return null;
        }
    }

    private static (ILog log, RecordingLog record) NewLog()
    {
        // DispatchProxy.Create returns an instance of a generated type derived from RecordingLog,
        // so the same object can also be cast to reach its Lines.
        var log = DispatchProxy.Create<ILog, RecordingLog>();
        return (log, (RecordingLog)(object)log);
    }

    [Fact]
    public void CompoundLogSendsToEveryTargetUnlessTheLevelIsOff()
    {
        var (first, firstLines) = NewLog();
        var (second, secondLines) = NewLog();
        var compound = new CompoundLog(first, second);

        compound.Warn("disk {0} full", "C");
        compound.IsWarnEnabled = false;
        compound.Warn("dropped");

        // The format string and its arguments reach each target unformatted, and once
        // IsWarnEnabled is set to false the second Warn reaches neither target.
        Assert.Equal(new[] { "Warn:disk {0} full|C" }, firstLines.Lines);
        Assert.Equal(firstLines.Lines, secondLines.Lines);
    }

    [Fact]
    public void ContextualPrefixNestsOnceAndIsRestoredOnDispose()
    {
        var (target, lines) = NewLog();
        var log = new ContextualPrefixedILogWrapper(target);

        using (new ContextualLogPrefix("a"))
        {
            using (new ContextualLogPrefix("b"))
            using (new ContextualLogPrefix("b"))
                log.Info("inner");
            log.Info("outer");
        }
        log.Info("none");

        // A prefix that is already active is not added again when nested, and each disposal
        // restores the previous prefix.
        Assert.Equal(new[] { "Info:[a] [b] inner", "Info:[a] outer", "Info:none" }, lines.Lines);
    }
}
