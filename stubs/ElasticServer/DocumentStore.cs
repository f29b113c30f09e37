// Replacement Elasticsearch server: the indices, each a map of id to source document, and the index, bulk and
// search operations on them in Elasticsearch's request and answer shapes.
using System.Text.Json.Nodes;

namespace ElasticServer;

internal sealed class DocumentStore
{
    private readonly Dictionary<string, Dictionary<string, JsonObject>> _indices = new();
    private readonly object _lock = new();

    public (int Status, JsonObject Answer) Index(string index, string id, JsonObject source, bool create)
    {
        id ??= Guid.NewGuid().ToString("N");
        lock (_lock)
        {
            if (!_indices.TryGetValue(index, out var documents))
                _indices[index] = documents = new Dictionary<string, JsonObject>();
            var exists = documents.ContainsKey(id);
            if (exists && create)
                return (409, ItemResult(index, id, 409, null, ElasticHttpServer.Error("version_conflict_engine_exception", $"[{id}]: version conflict, document already exists")));
            documents[id] = source;
            return (exists ? 200 : 201, ItemResult(index, id, exists ? 200 : 201, exists ? "updated" : "created", null));
        }
    }

    private (int Status, JsonObject Answer) Delete(string index, string id)
    {
        lock (_lock)
        {
            var found = _indices.TryGetValue(index, out var documents) && documents.Remove(id);
            return (found ? 200 : 404, ItemResult(index, id, found ? 200 : 404, found ? "deleted" : "not_found", null));
        }
    }

    private static JsonObject ItemResult(string index, string id, int status, string result, JsonObject error)
    {
        var item = new JsonObject { ["_index"] = index, ["_type"] = "_doc", ["_id"] = id, ["status"] = status };
        if (result != null)
        {
            item["result"] = result;
            // _version stays 1, where Elasticsearch raises it on each write to the same id.
            item["_version"] = 1;
        }
        if (error != null)
            item["error"] = error["error"]!.DeepClone();
        return item;
    }

    /// <summary>Newline-delimited action and source lines, as the bulk API takes them.</summary>
    public JsonObject Bulk(string defaultIndex, string body)
    {
        // A body without a final newline is taken here, though Elasticsearch rejects one.
        var lines = body.Split('\n', StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries);
        var items = new JsonArray();
        var errors = false;
        for (var i = 0; i < lines.Length; i++)
        {
            var action = JsonNode.Parse(lines[i])!.AsObject().Single();
            var meta = action.Value!.AsObject();
            var index = (string)meta["_index"] ?? defaultIndex ?? throw new ArgumentException("index is missing");
            // Only index, create and delete are known; an update line, which Elasticsearch
            // accepts, fails the whole request.
            var id = (string)meta["_id"];
            (int Status, JsonObject Answer) result = action.Key switch
            {
                "index" => Index(index, id, JsonNode.Parse(lines[++i])!.AsObject(), create: false),
                "create" => Index(index, id, JsonNode.Parse(lines[++i])!.AsObject(), create: true),
                "delete" => Delete(index, id),
                _ => throw new ArgumentException($"Malformed action/metadata line [{i + 1}], expected one of [create, delete, index] but found [{action.Key}]")
            };
            errors |= result.Status >= 300 && action.Key != "delete";
            items.Add(new JsonObject { [action.Key] = result.Answer });
        }
        return new JsonObject { ["took"] = 1, ["errors"] = errors, ["items"] = items };
    }

    /// <summary>Query, from, size and sort of a search over the indices the pattern names (commas, '*').</summary>
    public JsonObject Search(string indexPattern, JsonObject request)
    {
        List<(string Index, string Id, JsonObject Source)> matched;
        lock (_lock)
        {
            matched = _indices.Where(i => IndexMatches(indexPattern, i.Key))
                              .SelectMany(i => i.Value.Select(d => (Index: i.Key, Id: d.Key, Source: d.Value)))
                              .Where(d => request["query"] is not JsonObject query || QueryMatcher.Matches(query, d.Source))
                              .Select(d => (d.Index, d.Id, (JsonObject)d.Source.DeepClone()))
                              .ToList();
        }

        // Unsorted hits keep stored order with _score 1.0, where Elasticsearch ranks them by
        // relevance.
        var sort = SortKeys(request["sort"]);
        if (sort.Count > 0)
            matched.Sort((x, y) =>
            {
                foreach (var (field, descending) in sort)
                {
                    var c = Values.Compare(Values.First(x.Source, field), Values.First(y.Source, field));
                    if (c != 0)
                        return descending ? -c : c;
                }
                return 0;
            });

        // from plus size is not capped, where Elasticsearch refuses windows past
        // max_result_window, 10000 by default.
        var from = (int?)request["from"] ?? 0;
        var size = (int?)request["size"] ?? 10;
        var hits = new JsonArray();
        foreach (var (index, id, source) in matched.Skip(from).Take(size))
        {
            var hit = new JsonObject { ["_index"] = index, ["_type"] = "_doc", ["_id"] = id, ["_score"] = sort.Count > 0 ? null : 1.0, ["_source"] = source };
            if (sort.Count > 0)
                hit["sort"] = new JsonArray(sort.Select(s => Values.First(source, s.Field)?.DeepClone()).ToArray());
            hits.Add(hit);
        }
        // The total is always exact (eq); Elasticsearch 7 by default counts to 10000 and then
        // answers gte.
        return new JsonObject
        {
            ["took"] = 1,
            ["timed_out"] = false,
            ["_shards"] = new JsonObject { ["total"] = 1, ["successful"] = 1, ["skipped"] = 0, ["failed"] = 0 },
            ["hits"] = new JsonObject
            {
                ["total"] = new JsonObject { ["value"] = matched.Count, ["relation"] = "eq" },
                ["max_score"] = sort.Count > 0 || matched.Count == 0 ? null : 1.0,
                ["hits"] = hits
            }
        };
    }

    private static bool IndexMatches(string pattern, string index)
    {
        return pattern.Split(',').Any(p => p is "_all" or "*"
                                           || p == index
                                           || (p.EndsWith('*') && index.StartsWith(p[..^1], StringComparison.Ordinal)));
    }

    /// <summary>[{"f":{"order":"asc"}}], [{"f":"desc"}], ["f"] or a single one of these.</summary>
    private static List<(string Field, bool Descending)> SortKeys(JsonNode sort)
    {
        var keys = new List<(string, bool)>();
        var entries = sort switch
        {
            null => [],
            JsonArray array => array.ToList(),
            _ => [sort]
        };
        foreach (var entry in entries)
        {
            if (entry is JsonValue)
            {
                keys.Add(((string)entry!, false));
                continue;
            }
            foreach (var (field, spec) in entry!.AsObject())
            {
                var order = spec is JsonObject o ? (string)o["order"] : (string)spec;
                keys.Add((field, string.Equals(order, "desc", StringComparison.OrdinalIgnoreCase)));
            }
        }
        return keys;
    }
}
