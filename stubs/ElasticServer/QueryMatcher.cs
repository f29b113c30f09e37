// Replacement Elasticsearch server: which documents a query of the query DSL selects. Kinds: match_all, match
// (the query text and the field analysed like the standard analyser: lower case, split on non letters/digits;
// operator or/and), match_phrase, term, terms, range (gt/gte/lt/lte on dates, numbers or strings), exists,
// bool (must, filter, should with minimum_should_match, must_not). Fields are dotted paths into the source; a
// field holding an array matches when one of its values does.
using System.Globalization;
using System.Text.Json;
using System.Text.Json.Nodes;

namespace ElasticServer;

internal static class QueryMatcher
{
    public static bool Matches(JsonObject query, JsonObject source)
    {
        if (query.Count == 0)
            return true;
        var (kind, body) = query.Single();
        switch (kind)
        {
            case "match_all":
                return true;
            case "bool":
                return Bool(body!.AsObject(), source);
            case "match":
            case "match_phrase":
            {
                var (field, spec) = body!.AsObject().Single();
                var text = spec is JsonObject o ? o["query"] : spec;
                var all = spec is JsonObject p && string.Equals((string)p["operator"], "and", StringComparison.OrdinalIgnoreCase);
                // match always tokenises both sides, where Elasticsearch takes a keyword field as
                // one exact value.
                var wanted = Tokens(Values.Text(text));
                var fieldValues = Values.All(source, field).Select(v => Tokens(Values.Text(v))).ToList();
                // An empty phrase matches any document that has the field, since an empty sequence
                // is found at position 0; Elasticsearch's default zero_terms_query none matches
                // nothing.
                if (kind == "match_phrase")
                    return fieldValues.Any(tokens => ContainsSequence(tokens, wanted));
                return wanted.Count > 0 && fieldValues.Any(tokens => all ? wanted.All(tokens.Contains) : wanted.Any(tokens.Contains));
            }
            case "term":
            {
                var (field, spec) = body!.AsObject().Single();
                var value = spec is JsonObject o ? o["value"] : spec;
                // term compares whole values, where Elasticsearch compares against a text field's
                // analysed tokens.
                return Values.All(source, field).Any(v => Values.Compare(v, value) == 0);
            }
            case "terms":
            {
                var (field, spec) = body!.AsObject().First(p => p.Key != "boost");
                return Values.All(source, field).Any(v => spec!.AsArray().Any(t => Values.Compare(v, t) == 0));
            }
            case "exists":
                return Values.All(source, (string)body!["field"]).Any(v => v != null);
            case "range":
            {
                var (field, spec) = body!.AsObject().Single();
                return Values.All(source, field).Any(v => v != null && InRange(v, spec!.AsObject()));
            }
            default:
                throw new ArgumentException($"unknown query [{kind}]");
        }
    }

    private static bool Bool(JsonObject body, JsonObject source)
    {
        if (!Clauses(body["must"]).All(q => Matches(q, source)) || !Clauses(body["filter"]).All(q => Matches(q, source)))
            return false;
        if (Clauses(body["must_not"]).Any(q => Matches(q, source)))
            return false;
        var should = Clauses(body["should"]).ToList();
        // Only whole numbers are read; percentages or negative counts, which Elasticsearch
        // accepts, throw FormatException.
        var minimum = body["minimum_should_match"] is { } m
                          ? int.Parse(Values.Text(m), CultureInfo.InvariantCulture)
                          : body["must"] == null && body["filter"] == null && should.Count > 0 ? 1 : 0;
        return should.Count(q => Matches(q, source)) >= minimum;
    }

    private static IEnumerable<JsonObject> Clauses(JsonNode node)
    {
        return node switch
        {
            null => [],
            JsonArray array => array.Select(n => n!.AsObject()),
            _ => [node.AsObject()]
        };
    }

    private static bool InRange(JsonNode value, JsonObject spec)
    {
        foreach (var (op, bound) in spec)
        {
            if (op is "format" or "time_zone" or "boost" or "relation")
                continue;
            // Date math such as now-1d is not evaluated here and falls back to ordinal text
            // comparison.
            var c = Values.Compare(value, bound);
            var ok = op switch
            {
                "gt" => c > 0,
                "gte" => c >= 0,
                "lt" => c < 0,
                "lte" => c <= 0,
                _ => throw new ArgumentException($"[range] query does not support [{op}]")
            };
            if (!ok)
                return false;
        }
        return true;
    }

    private static List<string> Tokens(string text)
    {
        var tokens = new List<string>();
        var start = -1;
        for (var i = 0; i <= text.Length; i++)
        {
            // Splits at every non letter or digit, so don't gives don and t, where the standard
            // tokenizer keeps don't whole.
            var inToken = i < text.Length && char.IsLetterOrDigit(text[i]);
            if (inToken && start < 0)
                start = i;
            else if (!inToken && start >= 0)
            {
                tokens.Add(text[start..i].ToLowerInvariant());
                start = -1;
            }
        }
        return tokens;
    }

    private static bool ContainsSequence(List<string> tokens, List<string> wanted)
    {
        for (var i = 0; i + wanted.Count <= tokens.Count; i++)
            if (tokens.Skip(i).Take(wanted.Count).SequenceEqual(wanted))
                return true;
        return false;
    }
}

/// <summary>Field values of a source document and their order.</summary>
internal static class Values
{
    /// <summary>Every value under a dotted path; arrays on the way are walked through.</summary>
    public static List<JsonNode> All(JsonObject source, string path)
    {
        var current = new List<JsonNode> { source };
        foreach (var name in path.Split('.'))
        {
            var next = new List<JsonNode>();
            foreach (var node in current.SelectMany(Flatten))
                if (node is JsonObject o && o.TryGetPropertyValue(name, out var child) && child != null)
                    next.Add(child);
            current = next;
        }
        return current.SelectMany(Flatten).ToList();
    }

    public static JsonNode First(JsonObject source, string path) => All(source, path).FirstOrDefault();

    private static IEnumerable<JsonNode> Flatten(JsonNode node) => node is JsonArray array ? array.SelectMany(Flatten) : [node];

    public static string Text(JsonNode node)
    {
        return node switch
        {
            null => "",
            JsonValue v when v.GetValueKind() == JsonValueKind.String => v.GetValue<string>(),
            _ => node.ToJsonString()
        };
    }

    /// <summary>Dates (ISO 8601, or date math anchors such as "2024-01-01T00:00:00||"), then numbers, then booleans, then text.</summary>
    public static int Compare(JsonNode x, JsonNode y)
    {
        if (x == null || y == null)
            return x == null ? (y == null ? 0 : -1) : 1;
        var a = Text(x);
        var b = Text(y);
        if (Number(x, a) is { } na && Number(y, b) is { } nb)
            return na.CompareTo(nb);
        if (Date(a) is { } da && Date(b) is { } db)
            return da.CompareTo(db);
        return string.CompareOrdinal(a, b);
    }

    private static double? Number(JsonNode node, string text)
    {
        if (node is JsonValue v && v.GetValueKind() == JsonValueKind.Number)
            return v.GetValue<double>();
        if (node is JsonValue b && b.GetValueKind() is JsonValueKind.True or JsonValueKind.False)
            return b.GetValue<bool>() ? 1 : 0;
        return text switch
        {
            "true" => 1,
            "false" => 0,
            _ => null
        };
    }

    private static DateTimeOffset? Date(string text)
    {
        var anchor = text.IndexOf("||", StringComparison.Ordinal);
        if (anchor >= 0)
            text = text[..anchor];
        return DateTimeOffset.TryParse(text, CultureInfo.InvariantCulture, DateTimeStyles.AssumeUniversal | DateTimeStyles.AdjustToUniversal, out var date) && text.Length >= 10 && text[4] == '-'
                   ? date
                   : null;
    }
}
