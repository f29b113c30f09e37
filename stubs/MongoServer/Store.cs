// Replacement MongoDB server: databases, collections with their indexes (unique ones enforced, a partial one on the
// documents that match its filter) and open cursors, all in memory. One lock guards everything, so each command
// runs alone.
using MongoDB.Bson;

namespace MongoServer;

internal class Store
{
    public readonly object Lock = new();

    private readonly Dictionary<string, Dictionary<string, Collection>> _databases = new();
    /// <summary>
    /// Cursors stay until they are drained or killed, with no idle timeout in this stub. MongoDB
    /// closes idle cursors after ten minutes by default.
    /// </summary>
    private readonly Dictionary<long, Cursor> _cursors = new();
    private long _nextCursorId = 1000;

    public Collection Collection(string db, string name, bool create)
    {
        if (!_databases.TryGetValue(db, out var collections))
        {
            if (!create) return null;
            _databases[db] = collections = new Dictionary<string, Collection>();
        }

        if (!collections.TryGetValue(name, out var collection) && create)
            collections[name] = collection = new Collection(name);
        return collection;
    }

    public IEnumerable<Collection> Collections(string db) =>
        _databases.TryGetValue(db, out var collections) ? collections.Values.ToList() : Enumerable.Empty<Collection>();

    public IEnumerable<string> DatabaseNames => _databases.Keys.ToList();

    public bool Drop(string db, string name) => _databases.TryGetValue(db, out var collections) && collections.Remove(name);

    public void DropDatabase(string db) => _databases.Remove(db);

    /// <summary>
    /// The first batch of a result and, when more is left, the id of a cursor holding the rest. A batch holds
    /// batchSize documents (all when 0) but stays under MaxBatchBytes, as the server's reply must fit a message.
    /// </summary>
    public (BsonArray batch, long cursorId) OpenCursor(string ns, List<BsonDocument> docs, int batchSize)
    {
        var remaining = new Queue<BsonDocument>(docs);
        var batch = TakeBatch(remaining, batchSize);
        if (remaining.Count == 0)
            return (batch, 0);
        var id = _nextCursorId++;
        _cursors[id] = new Cursor(ns, remaining);
        return (batch, id);
    }

    public (BsonArray batch, long cursorId, string ns) GetMore(long id, int batchSize)
    {
        if (!_cursors.TryGetValue(id, out var cursor))
            throw new MongoServerException(43, "CursorNotFound", $"cursor id {id} not found");
        var batch = TakeBatch(cursor.Remaining, batchSize);
        if (cursor.Remaining.Count == 0)
        {
            _cursors.Remove(id);
            return (batch, 0, cursor.Ns);
        }

        return (batch, id, cursor.Ns);
    }

    private const int MaxBatchBytes = 8 * 1024 * 1024;

    private static BsonArray TakeBatch(Queue<BsonDocument> remaining, int batchSize)
    {
        var batch = new BsonArray();
        var bytes = 0;
        // In this stub a batchSize of zero or less takes every document up to the byte cap. A
        // MongoDB find with batchSize 0 instead opens the cursor with an empty first batch.
        while (remaining.Count > 0 && (batchSize <= 0 || batch.Count < batchSize))
        {
            var size = remaining.Peek().ToBson().Length;
            if (batch.Count > 0 && bytes + size > MaxBatchBytes)
                break;
            bytes += size;
            batch.Add(remaining.Dequeue());
        }

        return batch;
    }

    public bool KillCursor(long id) => _cursors.Remove(id);

    private record Cursor(string Ns, Queue<BsonDocument> Remaining);
}

internal class Collection
{
    public Collection(string name)
    {
        Name = name;
        Indexes.Add(new BsonDocument { { "v", 2 }, { "key", new BsonDocument("_id", 1) }, { "name", "_id_" } });
    }

    public string Name { get; }

    public List<BsonDocument> Documents { get; } = new();

    public List<BsonDocument> Indexes { get; } = new();

    public void Insert(BsonDocument doc)
    {
        if (!doc.Contains("_id"))
            doc.InsertAt(0, new BsonElement("_id", ObjectId.GenerateNewId()));
        CheckUnique(doc, null);
        Documents.Add(doc);
    }

    public void Replace(BsonDocument existing, BsonDocument updated)
    {
        CheckUnique(updated, existing);
        var index = Documents.IndexOf(existing);
        Documents[index] = updated;
    }

    public void Remove(BsonDocument doc) => Documents.Remove(doc);

    private void CheckUnique(BsonDocument doc, BsonDocument ignore)
    {
        foreach (var index in Indexes)
        {
            var isId = index["name"].AsString == "_id_";
            if (!isId && !index.GetValue("unique", false).ToBoolean())
                continue;
            var keys = index["key"].AsBsonDocument.Names.ToList();
            var sparse = index.GetValue("sparse", false).ToBoolean();
            // A partial index holds only the documents that match its filter.
            var partial = index.GetValue("partialFilterExpression", BsonNull.Value) as BsonDocument;
            var values = keys.Select(k => BsonOps.GetPath(doc, k) ?? BsonNull.Value).ToList();
            if (sparse && values.All(v => v.IsBsonNull) || !QueryMatcher.Matches(doc, partial))
                continue;
            foreach (var other in Documents)
            {
                if (ReferenceEquals(other, ignore) || !QueryMatcher.Matches(other, partial))
                    continue;
                var otherValues = keys.Select(k => BsonOps.GetPath(other, k) ?? BsonNull.Value).ToList();
                if (values.Zip(otherValues).All(p => BsonOps.ValueEquals(p.First, p.Second)))
                {
                    var dupKey = new BsonDocument(keys.Zip(values).Select(p => new BsonElement(p.First, p.Second)));
                    throw new MongoServerException(11000, "DuplicateKey",
                        $"E11000 duplicate key error collection: {Name} index: {index["name"].AsString} dup key: {dupKey.ToJson()}");
                }
            }
        }
    }
}
