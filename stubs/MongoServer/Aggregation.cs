// Replacement MongoDB server: aggregation pipelines on a collection's documents ($match, $project, $addFields,
// $unset, $sort, $skip, $limit, $group, $count, $unwind, $replaceRoot, $lookup, $sortByCount, $facet, $sample).
// $merge and $out write through the store.
using MongoDB.Bson;

namespace MongoServer;

internal static class Aggregation
{
    public static List<BsonDocument> Run(Store store, string db, IEnumerable<BsonDocument> input, BsonArray pipeline)
    {
        var docs = input.ToList();
        foreach (var stageValue in pipeline)
        {
            var stage = stageValue.AsBsonDocument.GetElement(0);
            docs = RunStage(store, db, docs, stage.Name, stage.Value);
        }

        return docs;
    }

    private static List<BsonDocument> RunStage(Store store, string db, List<BsonDocument> docs, string name, BsonValue arg)
    {
        switch (name)
        {
            case "$match": return docs.Where(d => QueryMatcher.Matches(d, arg.AsBsonDocument)).ToList();
            case "$project": return docs.Select(d => Projection.Apply(d, arg.AsBsonDocument, true)).ToList();
            case "$addFields":
            case "$set":
                return docs.Select(d =>
                {
                    var result = d.DeepClone().AsBsonDocument;
                    foreach (var e in arg.AsBsonDocument)
                    {
                        var v = Expressions.Evaluate(e.Value, d, null);
                        if (v == null) Paths.Unset(result, e.Name);
                        else Paths.Set(result, e.Name, v);
                    }

                    return result;
                }).ToList();
            case "$unset":
            {
                var fields = arg is BsonArray a ? a.Select(x => x.AsString).ToList() : new List<string> { arg.AsString };
                return docs.Select(d =>
                {
                    var result = d.DeepClone().AsBsonDocument;
                    foreach (var f in fields) Paths.Unset(result, f);
                    return result;
                }).ToList();
            }
            case "$sort": return Sorting.Sort(docs, arg.AsBsonDocument);
            case "$skip": return docs.Skip((int)arg.ToInt64()).ToList();
            // A $limit of zero or below passes here and yields no documents, whereas MongoDB
            // rejects any $limit that is not a positive integer.
            case "$limit": return docs.Take((int)arg.ToInt64()).ToList();
            case "$count": return docs.Count == 0 ? new List<BsonDocument>() : new List<BsonDocument> { new BsonDocument(arg.AsString, docs.Count) };
            case "$group": return Group(docs, arg.AsBsonDocument);
            case "$sortByCount":
            {
                var grouped = Group(docs, new BsonDocument { { "_id", arg }, { "count", new BsonDocument("$sum", 1) } });
                return grouped.OrderByDescending(d => d["count"].ToInt64()).ToList();
            }
            case "$unwind": return Unwind(docs, arg);
            // A newRoot that does not evaluate to a document fails here with a BSON library
            // exception rather than a MongoDB server error.
            case "$replaceRoot": return docs.Select(d => Expressions.Evaluate(arg["newRoot"], d, null).AsBsonDocument).ToList();
            case "$replaceWith": return docs.Select(d => Expressions.Evaluate(arg, d, null).AsBsonDocument).ToList();
            case "$lookup":
            {
                // Only the localField/foreignField form is read: a $lookup given let and pipeline
                // fails here on the missing keys, while MongoDB runs the subpipeline.
                var from = store.Collection(db, arg["from"].AsString, false);
                var foreign = from == null ? new List<BsonDocument>() : from.Documents.ToList();
                var localField = arg["localField"].AsString;
                var foreignField = arg["foreignField"].AsString;
                var asField = arg["as"].AsString;
                return docs.Select(d =>
                {
                    var local = BsonOps.GetPathValues(d, localField);
                    var keys = local.SelectMany(v => v is BsonArray a ? a.ToList() : new List<BsonValue> { v }).ToList();
                    if (keys.Count == 0) keys.Add(BsonNull.Value);
                    var matched = foreign.Where(f => keys.Any(k => QueryMatcher.MatchField(BsonOps.GetPathValues(f, foreignField), new BsonDocument("$eq", k)))).Select(f => (BsonValue)f.DeepClone());
                    var result = d.DeepClone().AsBsonDocument;
                    Paths.Set(result, asField, new BsonArray(matched));
                    return result;
                }).ToList();
            }
            case "$facet":
            {
                var result = new BsonDocument();
                foreach (var facet in arg.AsBsonDocument)
                    result[facet.Name] = new BsonArray(Run(store, db, docs, facet.Value.AsBsonArray));
                return new List<BsonDocument> { result };
            }
            case "$sample": return docs.OrderBy(_ => Random.Shared.Next()).Take(arg["size"].ToInt32()).ToList();
            case "$merge": Merge(store, db, docs, arg); return new List<BsonDocument>();
            case "$out":
            {
                // In the document form, a db field is ignored here and the pipeline's own database
                // is written, whereas MongoDB writes to the named database.
                var target = store.Collection(db, arg.IsString ? arg.AsString : arg["coll"].AsString, true);
                target.Documents.Clear();
                foreach (var d in docs) target.Insert(d.DeepClone().AsBsonDocument);
                return new List<BsonDocument>();
            }
            default:
                throw new MongoServerException(40324, "Location40324", $"Unrecognized pipeline stage name: '{name}'");
        }
    }

    private static List<BsonDocument> Group(List<BsonDocument> docs, BsonDocument spec)
    {
        var groups = new List<(BsonValue key, List<BsonDocument> members)>();
        foreach (var d in docs)
        {
            var key = Expressions.Evaluate(spec["_id"], d, null) ?? BsonNull.Value;
            var group = groups.FirstOrDefault(g => BsonOps.ValueEquals(g.key, key));
            if (group.members == null)
            {
                group = (key, new List<BsonDocument>());
                groups.Add(group);
            }

            group.members.Add(d);
        }

        return groups.Select(g =>
        {
            var result = new BsonDocument("_id", g.key);
            foreach (var field in spec)
            {
                if (field.Name == "_id") continue;
                var acc = field.Value.AsBsonDocument.GetElement(0);
                result[field.Name] = Accumulators.Accumulate(acc.Name, acc.Value, g.members, null);
            }

            return result;
        }).ToList();
    }

    private static List<BsonDocument> Unwind(List<BsonDocument> docs, BsonValue arg)
    {
        // The first character is dropped without checking that it is '$', whereas MongoDB rejects
        // an $unwind path that lacks that prefix.
        var path = (arg.IsString ? arg.AsString : arg["path"].AsString)[1..];
        var keepEmpty = arg is BsonDocument o && o.GetValue("preserveNullAndEmptyArrays", false).ToBoolean();
        var indexField = arg is BsonDocument oi && oi.Contains("includeArrayIndex") ? oi["includeArrayIndex"].AsString : null;
        var result = new List<BsonDocument>();
        foreach (var d in docs)
        {
            var value = BsonOps.GetPath(d, path);
            if (value is BsonArray array && array.Count > 0)
            {
                for (var i = 0; i < array.Count; i++)
                {
                    var copy = d.DeepClone().AsBsonDocument;
                    Paths.Set(copy, path, array[i]);
                    if (indexField != null) copy[indexField] = (long)i;
                    result.Add(copy);
                }
            }
            else if (value != null && value is not BsonArray && !value.IsBsonNull)
                result.Add(d);
            else if (keepEmpty)
            {
                var copy = d.DeepClone().AsBsonDocument;
                if (value is BsonArray) Paths.Unset(copy, path);
                if (indexField != null) copy[indexField] = BsonNull.Value;
                result.Add(copy);
            }
        }

        return result;
    }

    private static void Merge(Store store, string db, List<BsonDocument> docs, BsonValue arg)
    {
        // A db inside into is ignored, so results always land in the pipeline's own database,
        // whereas MongoDB can merge into another one.
        var into = arg.IsString ? arg.AsString : arg["into"] is BsonDocument intoDoc ? intoDoc["coll"].AsString : arg["into"].AsString;
        // No unique index is required on the on fields, which MongoDB demands, and the first
        // matching document is the one updated.
        var on = arg is BsonDocument spec && spec.Contains("on") ? (spec["on"] is BsonArray onArray ? onArray.Select(x => x.AsString).ToList() : new List<string> { spec["on"].AsString }) : new List<string> { "_id" };
        // Only the string forms are read, so a whenMatched pipeline, which MongoDB accepts, fails
        // here.
        var whenMatched = arg is BsonDocument m && m.Contains("whenMatched") ? m["whenMatched"].AsString : "merge";
        var whenNotMatched = arg is BsonDocument n && n.Contains("whenNotMatched") ? n["whenNotMatched"].AsString : "insert";
        var target = store.Collection(db, into, true);
        foreach (var d in docs)
        {
            var existing = target.Documents.FirstOrDefault(t => on.All(f => BsonOps.ValueEquals(BsonOps.GetPath(t, f) ?? BsonNull.Value, BsonOps.GetPath(d, f) ?? BsonNull.Value)));
            if (existing == null)
            {
                if (whenNotMatched == "insert") target.Insert(d.DeepClone().AsBsonDocument);
                else if (whenNotMatched == "fail") throw new MongoServerException(13113, "MergeStageNoMatchingDocument", "$merge found no matching document");
                continue;
            }

            switch (whenMatched)
            {
                case "replace": target.Replace(existing, d.DeepClone().AsBsonDocument); break;
                case "keepExisting": break;
                case "fail": throw new MongoServerException(11000, "DuplicateKey", "$merge found a matching document");
                default:
                    var merged = existing.DeepClone().AsBsonDocument;
                    merged.Merge(d, true);
                    target.Replace(existing, merged);
                    break;
            }
        }
    }
}

internal static class Sorting
{
    public static List<BsonDocument> Sort(List<BsonDocument> docs, BsonDocument spec)
    {
        if (spec == null || spec.ElementCount == 0)
            return docs;
        var list = docs.ToList();
        // A stable sort, as the server's is for equal keys in insertion order.
        return list.Select((d, i) => (d, i)).OrderBy(x => x, Comparer<(BsonDocument d, int i)>.Create((x, y) =>
        {
            foreach (var key in spec)
            {
                var direction = key.Value.IsNumeric && key.Value.ToDouble() < 0 ? -1 : 1;
                var c = BsonOps.Compare(SortKey(x.d, key.Name, direction), SortKey(y.d, key.Name, direction));
                if (c != 0) return c * direction;
            }

            return x.i.CompareTo(y.i);
        })).Select(x => x.d).ToList();
    }

    private static BsonValue SortKey(BsonDocument d, string path, int direction)
    {
        var value = BsonOps.GetPath(d, path) ?? BsonNull.Value;
        if (value is BsonArray array && array.Count > 0)
            return direction > 0 ? array.Aggregate((a, b) => BsonOps.Compare(a, b) <= 0 ? a : b) : array.Aggregate((a, b) => BsonOps.Compare(a, b) >= 0 ? a : b);
        return value;
    }
}

internal static class Projection
{
    /// <summary>
    /// A find projection (inclusion or exclusion of paths) or, for $project, also computed fields.
    /// _id stays unless excluded.
    /// </summary>
    public static BsonDocument Apply(BsonDocument doc, BsonDocument spec, bool allowExpressions)
    {
        if (spec == null || spec.ElementCount == 0)
            return doc;
        // A mix of inclusions and exclusions other than _id is treated here as an inclusion,
        // whereas MongoDB rejects it. A find projection made only of $slice or $elemMatch takes
        // the exclusion branch and returns the document unchanged, whereas MongoDB slices the
        // array or returns _id and the matched element.
        var inclusion = spec.Any(e => e.Name != "_id" && IsInclusion(e.Value, allowExpressions));
        var excludeId = spec.TryGetValue("_id", out var idSpec) && IsFlag(idSpec) && !BsonOps.IsTrue(idSpec);
        if (!inclusion)
        {
            var result = doc.DeepClone().AsBsonDocument;
            foreach (var e in spec)
                if (IsFlag(e.Value) && !BsonOps.IsTrue(e.Value))
                    Paths.Unset(result, e.Name);
            return result;
        }

        var projected = new BsonDocument();
        if (!excludeId && doc.Contains("_id") && !(idSpec != null && !IsFlag(idSpec)))
            projected["_id"] = doc["_id"];
        foreach (var e in spec)
        {
            if (e.Name == "_id" && IsFlag(e.Value))
                continue;
            if (IsFlag(e.Value))
            {
                if (BsonOps.IsTrue(e.Value))
                    CopyPath(doc, projected, e.Name);
            }
            else if (allowExpressions)
            {
                var v = Expressions.Evaluate(e.Value, doc, null);
                if (v != null)
                    Paths.Set(projected, e.Name, v);
            }
            else if (e.Value is BsonDocument d && d.Contains("$slice") && BsonOps.GetPath(doc, e.Name) is BsonArray sliced)
            {
                // Only the single-number form is read, so MongoDB's [skip, limit] array form fails
                // here on the conversion.
                var n = d["$slice"].ToInt32();
                Paths.Set(projected, e.Name, new BsonArray(n >= 0 ? sliced.Take(n) : sliced.Skip(Math.Max(0, sliced.Count + n))));
            }
            else if (e.Value is BsonDocument em && em.Contains("$elemMatch") && BsonOps.GetPath(doc, e.Name) is BsonArray matched)
            {
                var first = matched.FirstOrDefault(x => QueryMatcher.ElementMatches(x, em["$elemMatch"].AsBsonDocument));
                if (first != null)
                    Paths.Set(projected, e.Name, new BsonArray { first });
            }
        }

        return projected;
    }

    private static bool IsFlag(BsonValue v) => v.IsBoolean || v.IsNumeric;

    private static bool IsInclusion(BsonValue v, bool allowExpressions) => IsFlag(v) ? BsonOps.IsTrue(v) : allowExpressions || !(v is BsonDocument);

    private static void CopyPath(BsonDocument source, BsonDocument target, string path)
    {
        var dot = path.IndexOf('.');
        if (dot < 0)
        {
            if (source.TryGetValue(path, out var v))
                target[path] = v;
            return;
        }

        var head = path[..dot];
        if (!source.TryGetValue(head, out var inner))
            return;
        if (inner is BsonDocument innerDoc)
        {
            var sub = target.TryGetValue(head, out var existing) && existing is BsonDocument e ? e : new BsonDocument();
            CopyPath(innerDoc, sub, path[(dot + 1)..]);
            target[head] = sub;
        }
        else if (inner is BsonArray array)
        {
            var result = new BsonArray();
            foreach (var element in array)
            {
                if (element is BsonDocument ed)
                {
                    var sub = new BsonDocument();
                    CopyPath(ed, sub, path[(dot + 1)..]);
                    result.Add(sub);
                }
            }

            target[head] = result;
        }
    }
}
