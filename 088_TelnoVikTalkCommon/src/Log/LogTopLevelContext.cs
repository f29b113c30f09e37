/*
 * A Serilog enricher that holds a mutable property set and stamps it on each event it enriches.
 * Properties can be added or removed while it is in use, and after construction every read and
 * write of the dictionary is locked. The Dummy instance has no dictionary and ignores every change
 * and enrichment, so callers can use it without checking for a real context.
 */
using Serilog.Context;
using Serilog.Core;
using Serilog.Events;

namespace TelnoVik.Talk.Common.Log;

public class LogTopLevelContext : ILogEventEnricher
{
    private readonly Dictionary<string, object> _properties;

    internal LogTopLevelContext(IEnumerable<(string key, object value)> properties)
    {
        _properties = new Dictionary<string, object>();
        // Values are copied as given, and a repeated key keeps its last value; the null and empty
        // filtering of Set does not apply here.
        foreach (var (key, value) in properties)
            _properties[key] = value;
    }

    private LogTopLevelContext()
    {
        _properties = null;
    }

    public bool IsDummy => _properties == null;

    public void Enrich(LogEvent logEvent, ILogEventPropertyFactory propertyFactory)
    {
        if (IsDummy)
            return;
        lock (_properties!)
        {
            foreach (var (key, value) in _properties)
            {
                var logEventProperty = propertyFactory.CreateProperty(key, value);
                // An event's own property of the same name wins over the context value.
                logEvent.AddPropertyIfAbsent(logEventProperty);
            }
        }
    }

    public LogTopLevelContext Set(string name, object value)
    {
        if (IsDummy || value == null || value is string { Length: 0 })
            return this;

        lock (_properties!)
            _properties[name] = value;
        return this;
    }

    public LogTopLevelContext Set(params (string name, object value)[] nameValues)
    {
        return Set((IEnumerable<(string name, object value)>)nameValues);
    }

    public LogTopLevelContext Set(IEnumerable<(string name, object value)> nameValues)
    {
        if (IsDummy)
            return this;
        foreach (var (name, value) in nameValues)
            Set(name, value);
        return this;
    }

    public object this[string name]
    {
        set => Set(name, value);
    }

    public void Remove(params string[] names)
    {
        if (IsDummy)
            return;
        lock (_properties!)
            foreach (var name in names)
                _properties.Remove(name);
    }

    public static LogTopLevelContext Dummy = new LogTopLevelContext();
}
