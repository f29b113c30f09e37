// Replacement MongoDB server: update documents ($set, $unset, $inc, $mul, $min, $max, $rename, $currentDate,
// $setOnInsert, $push with $each/$position/$slice/$sort, $addToSet, $pull, $pullAll, $pop), replacements and
// pipeline updates, with the positional "$", "$[]" and "$[id]" (arrayFilters) path forms.
using MongoDB.Bson;

namespace MongoServer;

internal static class Paths
{
    public static void Set(BsonDocument doc, string path, BsonValue value)
    {
        var parts = path.Split('.');
        BsonValue current = doc;
        for (var i = 0; i < parts.Length - 1; i++)
        {
            var next = GetChild(current, parts[i]);
            if (next == null || !(next is BsonDocument || next is BsonArray))
            {
                // A null met partway along the path is replaced by a new document in this stub.
                // MongoDB instead fails such an update with PathNotViable, for example when
                // setting "a.b" where a is null.
                if (next != null && !next.IsBsonNull)
                    throw new MongoServerException(28, "PathNotViable", $"Cannot create field '{parts[i + 1]}' in element {{{parts[i]}: {next}}}");
                next = new BsonDocument();
                SetChild(current, parts[i], next);
            }

            current = next;
        }

        SetChild(current, parts[^1], value);
    }

    public static void Unset(BsonDocument doc, string path)
    {
        var parts = path.Split('.');
        BsonValue current = doc;
        for (var i = 0; i < parts.Length - 1; i++)
        {
            current = GetChild(current, parts[i]);
            if (current == null) return;
        }

        if (current is BsonDocument d)
            d.Remove(parts[^1]);
        else if (current is BsonArray a && int.TryParse(parts[^1], out var index) && index < a.Count)
            a[index] = BsonNull.Value;
    }

    public static BsonValue Get(BsonDocument doc, string path)
    {
        BsonValue current = doc;
        foreach (var part in path.Split('.'))
        {
            current = GetChild(current, part);
            if (current == null) return null;
        }

        return current;
    }

    private static BsonValue GetChild(BsonValue parent, string name)
    {
        if (parent is BsonDocument d)
            return d.TryGetValue(name, out var v) ? v : null;
        if (parent is BsonArray a && int.TryParse(name, out var i))
            return i < a.Count ? a[i] : null;
        return null;
    }

    private static void SetChild(BsonValue parent, string name, BsonValue value)
    {
        if (parent is BsonDocument d)
            d[name] = value;
        else if (parent is BsonArray a && int.TryParse(name, out var i))
        {
            while (a.Count <= i) a.Add(BsonNull.Value);
            a[i] = value;
        }
        else
            throw new MongoServerException(28, "PathNotViable", $"Cannot create field '{name}'");
    }
}

internal static class Updater
{
    public static bool IsOperatorUpdate(BsonDocument update) => update.ElementCount > 0 && update.GetElement(0).Name.StartsWith("$");

    /// <summary>The document after the update (the original is left alone).</summary>
    public static BsonDocument Apply(BsonDocument original, BsonValue update, BsonDocument query, BsonArray arrayFilters, bool isInsert)
    {
        if (update is BsonArray pipeline)
        {
            var piped = Aggregation.Run(null, null, new[] { original }, pipeline).Single();
            if (original.Contains("_id") && !piped.Contains("_id")) piped.InsertAt(0, new BsonElement("_id", original["_id"]));
            return piped;
        }

        var updateDoc = update.AsBsonDocument;
        if (!IsOperatorUpdate(updateDoc))
        {
            var replacement = updateDoc.DeepClone().AsBsonDocument;
            if (original.TryGetValue("_id", out var id))
            {
                if (replacement.TryGetValue("_id", out var newId) && !BsonOps.ValueEquals(id, newId))
                    throw new MongoServerException(66, "ImmutableField", "After applying the update, the (immutable) field '_id' was found to have been altered");
                replacement.Remove("_id");
                replacement.InsertAt(0, new BsonElement("_id", id));
            }

            return replacement;
        }

        var doc = original.DeepClone().AsBsonDocument;
        // Operators run in order on one working copy, each seeing the changes made before it. So
        // two operators on the same path both apply here, where MongoDB rejects the update with
        // ConflictingUpdateOperators.
        foreach (var op in updateDoc)
        {
            foreach (var field in op.Value.AsBsonDocument)
            {
                if (field.Name == "_id" && op.Name != "$setOnInsert" && original.Contains("_id") && !isInsert && !(op.Name == "$set" && BsonOps.ValueEquals(field.Value, original["_id"])))
                    throw new MongoServerException(66, "ImmutableField", "Performing an update on the path '_id' would modify the immutable field '_id'");
                foreach (var path in ExpandPath(doc, field.Name, query, arrayFilters))
                    ApplyOperator(doc, op.Name, path, field.Value, isInsert);
            }
        }

        return doc;
    }

    /// <summary>The concrete paths an update path stands for in this document.</summary>
    private static List<string> ExpandPath(BsonDocument doc, string path, BsonDocument query, BsonArray arrayFilters)
    {
        var parts = path.Split('.');
        var results = new List<string>();
        Expand(doc, parts, 0, "", query, arrayFilters, results);
        return results;
    }

    private static void Expand(BsonDocument doc, string[] parts, int index, string prefix, BsonDocument query, BsonArray arrayFilters, List<string> results)
    {
        if (index == parts.Length)
        {
            results.Add(prefix);
            return;
        }

        var part = parts[index];
        var join = prefix.Length == 0 ? "" : prefix + ".";
        if (part == "$")
        {
            var i = QueryMatcher.FirstMatchingIndex(doc, query ?? new BsonDocument(), prefix);
            if (i < 0)
                throw new MongoServerException(2, "BadValue", "The positional operator did not find the match needed from the query.");
            Expand(doc, parts, index + 1, join + i, query, arrayFilters, results);
        }
        else if (part.StartsWith("$[") && part.EndsWith("]"))
        {
            // When the path before "$[]" or "$[id]" is missing or is not an array, that field
            // yields no paths and is skipped in this stub. MongoDB fails the update instead,
            // saying the path must exist.
            if (Paths.Get(doc, prefix) is not BsonArray array)
                return;
            var identifier = part[2..^1];
            var filter = identifier.Length == 0 ? null : FindArrayFilter(arrayFilters, identifier);
            for (var i = 0; i < array.Count; i++)
            {
                if (filter == null || ArrayFilterMatches(array[i], filter, identifier))
                    Expand(doc, parts, index + 1, join + i, query, arrayFilters, results);
            }
        }
        else
            Expand(doc, parts, index + 1, join + part, query, arrayFilters, results);
    }

    private static BsonDocument FindArrayFilter(BsonArray arrayFilters, string identifier)
    {
        // The first filter that names the identifier wins. Filters that no path uses are never
        // checked in this stub, whereas MongoDB rejects an update that has an unused array filter.
        var filter = arrayFilters?.Select(f => f.AsBsonDocument).FirstOrDefault(f => f.Names.Any(n => n == identifier || n.StartsWith(identifier + ".")));
        return filter ?? throw new MongoServerException(2, "BadValue", $"No array filter found for identifier '{identifier}'");
    }

    private static bool ArrayFilterMatches(BsonValue element, BsonDocument filter, string identifier)
    {
        foreach (var e in filter)
        {
            if (e.Name == identifier)
            {
                if (!QueryMatcher.MatchField(new List<BsonValue> { element }, e.Value)) return false;
            }
            else if (element is not BsonDocument d || !QueryMatcher.MatchField(BsonOps.GetPathValues(d, e.Name[(identifier.Length + 1)..]), e.Value))
                return false;
        }

        return true;
    }

    private static void ApplyOperator(BsonDocument doc, string op, string path, BsonValue arg, bool isInsert)
    {
        var current = Paths.Get(doc, path);
        switch (op)
        {
            case "$set": Paths.Set(doc, path, arg); break;
            case "$setOnInsert": if (isInsert) Paths.Set(doc, path, arg); break;
            case "$unset": Paths.Unset(doc, path); break;
            case "$inc":
            case "$mul":
                if (current != null && !BsonOps.IsNumeric(current))
                    throw new MongoServerException(14, "TypeMismatch", $"Cannot apply {op} to a value of non-numeric type");
                Paths.Set(doc, path, op == "$inc"
                                        ? Expressions.Number(new List<BsonValue> { current ?? new BsonInt32(0), arg }, '+')
                                        : Expressions.Number(new List<BsonValue> { current ?? new BsonInt32(0), arg }, '*'));
                break;
            case "$min": if (current == null || BsonOps.Compare(arg, current) < 0) Paths.Set(doc, path, arg); break;
            case "$max": if (current == null || BsonOps.Compare(arg, current) > 0) Paths.Set(doc, path, arg); break;
            case "$rename":
                if (current != null)
                {
                    Paths.Unset(doc, path);
                    Paths.Set(doc, arg.AsString, current);
                }

                break;
            case "$currentDate":
                // The timestamp form always uses increment 1 in this stub, so two updates within
                // one second get equal timestamps. MongoDB gives each update a distinct timestamp.
                Paths.Set(doc, path, arg is BsonDocument t && t.GetValue("$type", "date").AsString == "timestamp"
                                         ? new BsonTimestamp((int)DateTimeOffset.UtcNow.ToUnixTimeSeconds(), 1)
                                         : new BsonDateTime(DateTime.UtcNow));
                break;
            case "$push":
            {
                var array = ArrayAt(current, path);
                if (arg is BsonDocument each && each.Contains("$each"))
                {
                    var items = each["$each"].AsBsonArray;
                    var position = each.Contains("$position") ? each["$position"].ToInt32() : array.Count;
                    if (position < 0) position = Math.Max(0, array.Count + position);
                    position = Math.Min(position, array.Count);
                    for (var i = 0; i < items.Count; i++) array.Insert(position + i, items[i]);
                    if (each.Contains("$sort"))
                    {
                        var sortSpec = each["$sort"];
                        var sorted = sortSpec is BsonDocument sd
                                         ? Sorting.Sort(array.Select(x => x.AsBsonDocument).ToList(), sd).Cast<BsonValue>().ToList()
                                         : array.OrderBy(x => x, Comparer<BsonValue>.Create((a, b) => BsonOps.Compare(a, b) * (sortSpec.ToInt32() < 0 ? -1 : 1))).ToList();
                        array = new BsonArray(sorted);
                    }

                    if (each.Contains("$slice"))
                    {
                        var n = each["$slice"].ToInt32();
                        array = new BsonArray(n >= 0 ? array.Take(n) : array.Skip(Math.Max(0, array.Count + n)));
                    }
                }
                else
                    array.Add(arg);

                Paths.Set(doc, path, array);
                break;
            }
            case "$addToSet":
            {
                var array = ArrayAt(current, path);
                var items = arg is BsonDocument each && each.Contains("$each") ? each["$each"].AsBsonArray.ToList() : new List<BsonValue> { arg };
                foreach (var item in items)
                    if (!array.Any(x => BsonOps.ValueEquals(x, item)))
                        array.Add(item);
                Paths.Set(doc, path, array);
                break;
            }
            case "$pull":
            {
                if (current == null) break;
                var array = ArrayAt(current, path);
                bool Remove(BsonValue element) =>
                    arg is BsonDocument condition && (QueryMatcher.IsOperatorDocument(condition) || element is BsonDocument)
                        ? QueryMatcher.ElementMatches(element, condition)
                        : BsonOps.ValueEquals(element, arg);
                Paths.Set(doc, path, new BsonArray(array.Where(x => !Remove(x))));
                break;
            }
            case "$pullAll":
            {
                if (current == null) break;
                var array = ArrayAt(current, path);
                Paths.Set(doc, path, new BsonArray(array.Where(x => !arg.AsBsonArray.Any(y => BsonOps.ValueEquals(x, y)))));
                break;
            }
            case "$pop":
            {
                if (current == null) break;
                var array = ArrayAt(current, path);
                if (array.Count > 0)
                {
                    if (arg.ToInt32() < 0) array.RemoveAt(0);
                    else array.RemoveAt(array.Count - 1);
                }

                Paths.Set(doc, path, array);
                break;
            }
            default:
                throw new MongoServerException(9, "FailedToParse", $"Unknown modifier: {op}");
        }
    }

    private static BsonArray ArrayAt(BsonValue current, string path)
    {
        if (current == null || current.IsBsonNull)
            return new BsonArray();
        if (current is not BsonArray array)
            throw new MongoServerException(2, "BadValue", $"The field '{path}' must be an array but is of type {current.BsonType}");
        return new BsonArray(array);
    }

    /// <summary>The document an upsert starts from: the equality conditions of its query.</summary>
    public static BsonDocument SeedFromQuery(BsonDocument query)
    {
        var seed = new BsonDocument();
        Seed(query, seed);
        return seed;
    }

    private static void Seed(BsonDocument query, BsonDocument seed)
    {
        foreach (var e in query)
        {
            if (e.Name == "$and")
            {
                foreach (var sub in e.Value.AsBsonArray) Seed(sub.AsBsonDocument, seed);
            }
            else if (e.Name.StartsWith("$"))
            {
            }
            else if (QueryMatcher.IsOperatorDocument(e.Value))
            {
                if (e.Value.AsBsonDocument.TryGetValue("$eq", out var eq))
                    Paths.Set(seed, e.Name, eq);
            }
            else if (e.Value is not BsonRegularExpression)
                Paths.Set(seed, e.Name, e.Value);
        }
    }
}
