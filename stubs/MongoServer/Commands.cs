// Replacement MongoDB server: the database commands the driver sends for the parts' calls: handshake and
// admin (hello/isMaster, buildInfo, ping, endSessions, listDatabases), CRUD (find, getMore, killCursors,
// insert, update, delete, findAndModify, count, distinct, aggregate) and collection/index commands.
using MongoDB.Bson;

namespace MongoServer;

internal class Commands
{
    private const int MaxWireVersion = 17;
    private readonly Store _store;

    public Commands(Store store)
    {
        _store = store;
    }

    public BsonDocument Execute(string db, BsonDocument command, int connectionId)
    {
        var name = command.GetElement(0).Name;
        try
        {
            lock (_store.Lock)
                return Run(db, name, command, connectionId);
        }
        catch (MongoServerException e)
        {
            return Error(e.Code, e.CodeName, e.Message);
        }
        catch (Exception e)
        {
            // A malformed command (a missing field, a value of another type) fails the command, not the connection.
            return Error(2, "BadValue", $"{name}: {e.GetType().Name}: {e.Message}");
        }
    }

    private static BsonDocument Error(int code, string codeName, string message) =>
        new() { { "ok", 0.0 }, { "errmsg", message }, { "code", code }, { "codeName", codeName } };

    private static BsonDocument Ok(BsonDocument body = null)
    {
        var reply = body ?? new BsonDocument();
        reply["ok"] = 1.0;
        return reply;
    }

    private BsonDocument Run(string db, string name, BsonDocument cmd, int connectionId)
    {
        switch (name.ToLowerInvariant())
        {
            case "hello":
            case "ismaster":
                return Ok(new BsonDocument
                    {
                        { "helloOk", true },
                        { "ismaster", true },
                        { "isWritablePrimary", true },
                        { "maxBsonObjectSize", 16 * 1024 * 1024 },
                        { "maxMessageSizeBytes", 48000000 },
                        { "maxWriteBatchSize", 100000 },
                        { "localTime", new BsonDateTime(DateTime.UtcNow) },
                        { "logicalSessionTimeoutMinutes", 30 },
                        { "connectionId", connectionId },
                        { "minWireVersion", 0 },
                        { "maxWireVersion", MaxWireVersion },
                        { "readOnly", false }
                    });
            case "buildinfo":
                // The reported version is fixed at 6.0.0, the release that wire version 17 belongs
                // to, whatever server the client expects.
                return Ok(new BsonDocument { { "version", "6.0.0" }, { "versionArray", new BsonArray { 6, 0, 0, 0 } }, { "maxBsonObjectSize", 16 * 1024 * 1024 } });
            case "ping":
            // Sessions are not tracked here: these commands only reply ok, where the server would
            // end, kill or refresh the sessions they name.
            case "endsessions":
            case "killallsessions":
            case "refreshsessions":
                return Ok();
            case "getlasterror":
                return Ok(new BsonDocument { { "n", 0 }, { "err", BsonNull.Value } });
            case "serverstatus":
                // Only host, version, process and uptime are given here, and uptime comes from the
                // machine's tick count, which runs from system start rather than from when this
                // server started.
                return Ok(new BsonDocument { { "host", "127.0.0.1" }, { "version", "6.0.0" }, { "process", "MongoServer" }, { "uptime", Environment.TickCount64 / 1000 } });
            case "listdatabases":
                // Sizes are fixed at 0 and empty at false here, where the server reports each
                // database's real size on disk.
                return Ok(new BsonDocument
                    {
                        { "databases", new BsonArray(_store.DatabaseNames.Select(n => new BsonDocument { { "name", n }, { "sizeOnDisk", 0L }, { "empty", false } })) },
                        { "totalSize", 0L }
                    });
            case "find": return Find(db, cmd);
            case "getmore": return GetMore(db, cmd);
            case "killcursors":
            {
                var killed = new BsonArray();
                var notFound = new BsonArray();
                foreach (var id in cmd["cursors"].AsBsonArray)
                    (_store.KillCursor(id.ToInt64()) ? killed : notFound).Add(id);
                return Ok(new BsonDocument { { "cursorsKilled", killed }, { "cursorsNotFound", notFound }, { "cursorsAlive", new BsonArray() }, { "cursorsUnknown", new BsonArray() } });
            }
            case "insert": return Insert(db, cmd);
            case "update": return Update(db, cmd);
            case "delete": return Delete(db, cmd);
            case "findandmodify": return FindAndModify(db, cmd);
            case "count":
            {
                var docs = Matching(db, cmd[name].AsString, cmd.GetValue("query", new BsonDocument()).AsBsonDocument);
                IEnumerable<BsonDocument> counted = docs;
                if (cmd.TryGetValue("skip", out var skip)) counted = counted.Skip(skip.ToInt32());
                if (cmd.TryGetValue("limit", out var limit) && limit.ToInt32() != 0) counted = counted.Take(Math.Abs(limit.ToInt32()));
                return Ok(new BsonDocument("n", counted.Count()));
            }
            case "distinct":
            {
                var docs = Matching(db, cmd[name].AsString, cmd.GetValue("query", new BsonDocument()).AsBsonDocument);
                var values = new BsonArray();
                foreach (var d in docs)
                    foreach (var v in BsonOps.GetPathValues(d, cmd["key"].AsString))
                        foreach (var item in v is BsonArray a ? a.ToList() : new List<BsonValue> { v })
                            if (!values.Any(x => BsonOps.ValueEquals(x, item) && x.BsonType == item.BsonType))
                                values.Add(item);
                return Ok(new BsonDocument("values", values));
            }
            case "aggregate": return Aggregate(db, cmd);
            case "create":
            {
                if (_store.Collection(db, cmd[name].AsString, false) != null)
                    throw new MongoServerException(48, "NamespaceExists", $"Collection {db}.{cmd[name].AsString} already exists.");
                _store.Collection(db, cmd[name].AsString, true);
                return Ok();
            }
            case "drop":
                if (!_store.Drop(db, cmd[name].AsString))
                    throw new MongoServerException(26, "NamespaceNotFound", "ns not found");
                // nIndexesWas is fixed at 1 here, whereas the server reports how many indexes the
                // collection had before the drop.
                return Ok(new BsonDocument { { "ns", $"{db}.{cmd[name].AsString}" }, { "nIndexesWas", 1 } });
            case "dropdatabase":
                _store.DropDatabase(db);
                return Ok(new BsonDocument("dropped", db));
            case "listcollections":
            {
                var filter = cmd.GetValue("filter", new BsonDocument()).AsBsonDocument;
                var infos = _store.Collections(db)
                                  .Select(c => new BsonDocument
                                      {
                                          { "name", c.Name }, { "type", "collection" }, { "options", new BsonDocument() },
                                          { "info", new BsonDocument("readOnly", false) }, { "idIndex", c.Indexes[0] }
                                      })
                                  .Where(c => QueryMatcher.Matches(c, filter))
                                  .ToList();
                return CursorReply($"{db}.$cmd.listCollections", infos, cmd, "firstBatch");
            }
            case "createindexes":
            {
                var collection = _store.Collection(db, cmd[name].AsString, true);
                var before = collection.Indexes.Count;
                foreach (var index in cmd["indexes"].AsBsonArray.Select(i => i.AsBsonDocument))
                {
                    var existing = collection.Indexes.FirstOrDefault(i => i["name"] == index["name"]);
                    if (existing != null)
                    {
                        if (!BsonOps.ValueEquals(existing["key"], index["key"]))
                            throw new MongoServerException(86, "IndexKeySpecsConflict", $"An existing index has the same name as the requested index: {index["name"]}");
                        continue;
                    }

                    var spec = new BsonDocument("v", 2);
                    spec.Merge(index);
                    collection.Indexes.Add(spec);
                }

                // createdCollectionAutomatically is always false here, even when the Collection
                // call above has just created the collection, where the server reports true.
                return Ok(new BsonDocument { { "numIndexesBefore", before }, { "numIndexesAfter", collection.Indexes.Count }, { "createdCollectionAutomatically", false } });
            }
            case "listindexes":
            {
                var collection = _store.Collection(db, cmd[name].AsString, false)
                                 ?? throw new MongoServerException(26, "NamespaceNotFound", $"ns does not exist: {db}.{cmd[name].AsString}");
                return CursorReply($"{db}.{collection.Name}", collection.Indexes.ToList(), cmd, "firstBatch");
            }
            case "dropindexes":
            case "deleteindexes":
            {
                var collection = _store.Collection(db, cmd[name].AsString, false)
                                 ?? throw new MongoServerException(26, "NamespaceNotFound", "ns not found");
                var before = collection.Indexes.Count;
                var index = cmd["index"];
                // The _id_ index is never removed: naming it or its key reports IndexNotFound
                // here, where the server refuses with an error saying the _id index cannot be
                // dropped.
                if (index.IsString && index.AsString == "*")
                    collection.Indexes.RemoveAll(i => i["name"].AsString != "_id_");
                else if (collection.Indexes.RemoveAll(i => i["name"].AsString != "_id_" && (index.IsString ? i["name"] == index : BsonOps.ValueEquals(i["key"], index))) == 0)
                    throw new MongoServerException(27, "IndexNotFound", $"index not found with name [{index}]");
                return Ok(new BsonDocument("nIndexesWas", before));
            }
            default:
                throw new MongoServerException(59, "CommandNotFound", $"no such command: '{name}'");
        }
    }

    private List<BsonDocument> Matching(string db, string collectionName, BsonDocument filter)
    {
        var collection = _store.Collection(db, collectionName, false);
        if (collection == null)
            return new List<BsonDocument>();
        return collection.Documents.Where(d => QueryMatcher.Matches(d, filter)).ToList();
    }

    private BsonDocument CursorReply(string ns, List<BsonDocument> docs, BsonDocument cmd, string batchName)
    {
        var batchSize = cmd.TryGetValue("cursor", out var cursor) && cursor is BsonDocument c && c.TryGetValue("batchSize", out var bs) ? bs.ToInt32() :
                        cmd.TryGetValue("batchSize", out var fbs) ? fbs.ToInt32() : 0;
        var singleBatch = cmd.GetValue("singleBatch", false).ToBoolean();
        var (batch, id) = singleBatch ? (new BsonArray(batchSize > 0 ? docs.Take(batchSize) : docs), 0L) : _store.OpenCursor(ns, docs, batchSize);
        return Ok(new BsonDocument("cursor", new BsonDocument { { batchName, batch }, { "id", id }, { "ns", ns } }));
    }

    private static List<BsonDocument> Clone(IEnumerable<BsonDocument> docs) => docs.Select(d => d.DeepClone().AsBsonDocument).ToList();

    private BsonDocument Find(string db, BsonDocument cmd)
    {
        var collectionName = cmd["find"].AsString;
        var docs = Matching(db, collectionName, cmd.GetValue("filter", new BsonDocument()).AsBsonDocument);
        if (cmd.TryGetValue("sort", out var sort))
            docs = Sorting.Sort(docs, sort.AsBsonDocument);
        if (cmd.TryGetValue("skip", out var skip))
            docs = docs.Skip(skip.ToInt32()).ToList();
        if (cmd.TryGetValue("limit", out var limit) && limit.ToInt32() != 0)
        {
            docs = docs.Take(Math.Abs(limit.ToInt32())).ToList();
            if (limit.ToInt32() < 0) cmd["singleBatch"] = true;
        }

        var result = Clone(docs);
        if (cmd.TryGetValue("projection", out var projection))
            result = result.Select(d => Projection.Apply(d, projection.AsBsonDocument, false)).ToList();
        return CursorReply($"{db}.{collectionName}", result, cmd, "firstBatch");
    }

    private BsonDocument GetMore(string db, BsonDocument cmd)
    {
        var (batch, id, ns) = _store.GetMore(cmd["getMore"].ToInt64(), cmd.GetValue("batchSize", 0).ToInt32());
        return Ok(new BsonDocument("cursor", new BsonDocument { { "nextBatch", batch }, { "id", id }, { "ns", ns } }));
    }

    private BsonDocument Aggregate(string db, BsonDocument cmd)
    {
        var target = cmd["aggregate"];
        var input = target.IsString ? Matching(db, target.AsString, new BsonDocument()) : new List<BsonDocument>();
        var result = Aggregation.Run(_store, db, Clone(input), cmd["pipeline"].AsBsonArray);
        return CursorReply($"{db}.{(target.IsString ? target.AsString : "$cmd.aggregate")}", result, cmd, "firstBatch");
    }

    private static BsonDocument WriteError(int index, MongoServerException e) =>
        new() { { "index", index }, { "code", e.Code }, { "codeName", e.CodeName }, { "errmsg", e.Message } };

    private BsonDocument Insert(string db, BsonDocument cmd)
    {
        var collection = _store.Collection(db, cmd["insert"].AsString, true);
        var ordered = cmd.GetValue("ordered", true).ToBoolean();
        var errors = new BsonArray();
        var n = 0;
        var documents = cmd.GetValue("documents", new BsonArray()).AsBsonArray;
        for (var i = 0; i < documents.Count; i++)
        {
            try
            {
                collection.Insert(documents[i].AsBsonDocument.DeepClone().AsBsonDocument);
                n++;
            }
            catch (MongoServerException e)
            {
                errors.Add(WriteError(i, e));
                if (ordered) break;
            }
        }

        var reply = new BsonDocument("n", n);
        if (errors.Count > 0) reply["writeErrors"] = errors;
        return Ok(reply);
    }

    private BsonDocument Update(string db, BsonDocument cmd)
    {
        var collection = _store.Collection(db, cmd["update"].AsString, true);
        var ordered = cmd.GetValue("ordered", true).ToBoolean();
        var errors = new BsonArray();
        var upserted = new BsonArray();
        long n = 0, modified = 0;
        var statements = cmd["updates"].AsBsonArray;
        for (var i = 0; i < statements.Count; i++)
        {
            var statement = statements[i].AsBsonDocument;
            try
            {
                var query = statement.GetValue("q", new BsonDocument()).AsBsonDocument;
                var update = statement["u"];
                var arrayFilters = statement.GetValue("arrayFilters", BsonNull.Value) as BsonArray;
                var multi = statement.GetValue("multi", false).ToBoolean();
                var matches = collection.Documents.Where(d => QueryMatcher.Matches(d, query)).ToList();
                if (!multi) matches = matches.Take(1).ToList();
                foreach (var doc in matches)
                {
                    var updated = Updater.Apply(doc, update, query, arrayFilters, false);
                    n++;
                    if (!BsonOps.ValueEquals(updated, doc))
                    {
                        collection.Replace(doc, updated);
                        modified++;
                    }
                }

                if (matches.Count == 0 && statement.GetValue("upsert", false).ToBoolean())
                {
                    var created = Upsert(collection, query, update, arrayFilters);
                    upserted.Add(new BsonDocument { { "index", i }, { "_id", created["_id"] } });
                    n++;
                }
            }
            catch (MongoServerException e)
            {
                errors.Add(WriteError(i, e));
                if (ordered) break;
            }
        }

        var reply = new BsonDocument { { "n", n }, { "nModified", modified } };
        if (upserted.Count > 0) reply["upserted"] = upserted;
        if (errors.Count > 0) reply["writeErrors"] = errors;
        return Ok(reply);
    }

    private static BsonDocument Upsert(Collection collection, BsonDocument query, BsonValue update, BsonArray arrayFilters)
    {
        var seed = Updater.SeedFromQuery(query);
        BsonDocument created;
        if (update is BsonDocument u && !Updater.IsOperatorUpdate(u))
        {
            created = u.DeepClone().AsBsonDocument;
            if (!created.Contains("_id") && seed.TryGetValue("_id", out var id))
                created.InsertAt(0, new BsonElement("_id", id));
        }
        else
            created = Updater.Apply(seed, update, query, arrayFilters, true);

        collection.Insert(created);
        return created;
    }

    private BsonDocument Delete(string db, BsonDocument cmd)
    {
        var collection = _store.Collection(db, cmd["delete"].AsString, false);
        long n = 0;
        if (collection != null)
        {
            foreach (var statement in cmd["deletes"].AsBsonArray.Select(s => s.AsBsonDocument))
            {
                var matches = collection.Documents.Where(d => QueryMatcher.Matches(d, statement.GetValue("q", new BsonDocument()).AsBsonDocument)).ToList();
                if (statement.GetValue("limit", 0).ToInt32() == 1) matches = matches.Take(1).ToList();
                foreach (var doc in matches)
                {
                    collection.Remove(doc);
                    n++;
                }
            }
        }

        return Ok(new BsonDocument("n", n));
    }

    private BsonDocument FindAndModify(string db, BsonDocument cmd)
    {
        var collection = _store.Collection(db, cmd[0].AsString, true);
        var query = cmd.GetValue("query", new BsonDocument()).AsBsonDocument;
        var matches = collection.Documents.Where(d => QueryMatcher.Matches(d, query)).ToList();
        if (cmd.TryGetValue("sort", out var sort))
            matches = Sorting.Sort(matches, sort.AsBsonDocument);
        var doc = matches.FirstOrDefault();
        var returnNew = cmd.GetValue("new", false).ToBoolean();
        var arrayFilters = cmd.GetValue("arrayFilters", BsonNull.Value) as BsonArray;
        BsonValue value = BsonNull.Value;
        var lastError = new BsonDocument();
        if (cmd.GetValue("remove", false).ToBoolean())
        {
            if (doc != null)
            {
                collection.Remove(doc);
                value = doc;
            }

            lastError["n"] = doc == null ? 0 : 1;
        }
        else if (doc != null)
        {
            var updated = Updater.Apply(doc, cmd["update"], query, arrayFilters, false);
            if (!BsonOps.ValueEquals(updated, doc))
                collection.Replace(doc, updated);
            value = returnNew ? updated : doc;
            lastError["n"] = 1;
            lastError["updatedExisting"] = true;
        }
        else if (cmd.GetValue("upsert", false).ToBoolean())
        {
            var created = Upsert(collection, query, cmd["update"], arrayFilters);
            if (returnNew) value = created;
            lastError["n"] = 1;
            lastError["updatedExisting"] = false;
            lastError["upserted"] = created["_id"];
        }
        else
        {
            lastError["n"] = 0;
            lastError["updatedExisting"] = false;
        }

        if (value is BsonDocument found)
        {
            value = found.DeepClone();
            if (cmd.TryGetValue("fields", out var fields))
                value = Projection.Apply(value.AsBsonDocument, fields.AsBsonDocument, false);
        }

        return Ok(new BsonDocument { { "lastErrorObject", lastError }, { "value", value } });
    }
}
